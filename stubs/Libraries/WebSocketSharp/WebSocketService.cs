// Stand-in for websocket-sharp's older WebSocketService name, which the served package calls WebSocketBehavior.
namespace WebSocketSharp.Server
{
	public abstract class WebSocketService : WebSocketBehavior
	{
	}
}
