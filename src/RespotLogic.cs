/*
 * Puts a car back on the track when the Respot input or another caller asks. It picks a track
 * point clear of other cars, drops the car onto the ground there, and resets its motion and lap
 * segment. The body collider then moves to the RespotCar layer until a minimum time has passed and
 * no car is within the safe zone. While the effect timer runs, a renderer pulses in the car's
 * colour.
 */
using UnityEngine;

public class RespotLogic : MonoBehaviour 
{
	public float _MinTimeWithoutCollision = 1.0f;


	bool	_permanentlyDisableCollision;

	public bool PermanentlyDisableCollision
	{
		get{return _permanentlyDisableCollision;} 
		// True always moves the collider to RespotCar. False restores Cars only when no respot
		// grace period is active; otherwise `Update` restores it later.
		set
		{
			if(value)
			{
				_BodyCollider.gameObject.layer = LayerMask.NameToLayer("RespotCar");
			}
			else if(!_collisionDisabled)
			{
				_BodyCollider.gameObject.layer = LayerMask.NameToLayer("Cars");
			}
			_permanentlyDisableCollision = value;

		} 
	}
	
	public Renderer _RespotRenderer;
	[Header("Respot Effect")]
	public float _RespotEffectDuration = 2.0f;
	public float _RespotEffectRate = 2.0f;
	public float _RespotEffectBrightness = 1.0f;
	
	float	_lastRespotTime = 0.0f;
	
	public float _RespotSafeZone;
	
	public Collider _BodyCollider;
	
	
	bool	_collisionDisabled;
	float	_respotEffectTimer;
	float _minNoCollisionTimer;

	Car _car;
	#region public interface

	Car CarObj
	{
		get
		{
			if(_car == null)
			{
				_car = GetComponent<Car>();
			}
			return _car;
		}
	}

	/// <summary>
	/// Respots only while the button reports pressed.
	/// </summary>
	public void respot(EasyWiFi.Core.ButtonControllerType button)
	{
		if(button.BUTTON_STATE_IS_PRESSED)
		{
			RespotCar();
		}
	}
	
	public void RespotCar()
	{
		// Both drivers will try to respot if you press both together so stops that
		if(CarObj.Frozen || (Time.time - _lastRespotTime < 1.0f) )
		{
			// A frozen car, or a second request within 1 second, is ignored.
			return;
		}
		_lastRespotTime = Time.time;

		Vector3 position;
		Quaternion rotation;
		float distance;
		int respotNode;
		
		CarObj._LapLogic.GetRespotTransform(0, out position, out rotation, out respotNode,out distance);

		// Tries the respot offsets 0, -1, -2 and -3 in turn. The -3 point is used even if it is
		// not clear.
		if(!CheckRespotPoint(position))
		{
			CarObj._LapLogic.GetRespotTransform(-1, out position, out rotation, out respotNode,out distance);
			if(!CheckRespotPoint(position))
			{
				CarObj._LapLogic.GetRespotTransform(-2, out position, out rotation, out respotNode,out distance);
				if(!CheckRespotPoint(position))
				{
					CarObj._LapLogic.GetRespotTransform(-3, out position, out rotation, out respotNode,out distance);
				}
			}

		}
		
		RespotCar ( position, rotation, respotNode,distance);
		
	}
	
	public void RespotCar(Vector3 position, Quaternion rotation, int respotNode, float distance)
	{
		RaycastHit hitInfo;
		// Casts down from a height above the node. If nothing is hit, the node position is kept.
		if(Physics.Raycast(position + (Vector3.up * GlobalGameSettings.Instance._HeightOfAboveTrackNodeToStartRayCast), Vector3.down, out hitInfo))
		{
			position = hitInfo.point;
		}
		// Raises the car 0.6 units above the ground point.
		transform.position = position + (Vector3.up * 0.6f);
		transform.rotation = rotation;
		transform.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		transform.GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;		                               
		
		
		// Updates the lap segment in the car's direction of travel.
		if(CarObj._LapLogic.reverse)
		{
			CarObj._LapLogic.NewSegmentBackward(respotNode,distance);
		}
		else
		{
			CarObj._LapLogic.NewSegmentForward(respotNode, distance);
		}

		_BodyCollider.gameObject.layer = LayerMask.NameToLayer("RespotCar");
		_collisionDisabled = true;
		_respotEffectTimer = _RespotEffectDuration;
		
		_minNoCollisionTimer = _MinTimeWithoutCollision;
	}

	
	/// <summary>
	/// Compares squared distances. With `_RespotSafeZone` 3, any other car within 9 squared units,
	/// which is 3 units, blocks the point.
	/// </summary>
	public bool CheckRespotPoint(Vector3 position)
	{
		foreach(Player p in PlayerManager.Instance.ConnectedPlayers)
		{
			if(p.HasCar && CarObj != p._Car)
			{
				Vector3 otherCarPosition = p._Car.transform.position;
				float distance2 = (otherCarPosition-position).sqrMagnitude;
				if(distance2 < ( _RespotSafeZone*_RespotSafeZone))
				{
					return false;
				}
			}
		}
		return true;
	}
	
	
	
	void OnDrawGizmosSelected()
	{
		
		Gizmos.DrawWireSphere(transform.position, _RespotSafeZone);
	}

	#endregion

	void Update()
	{
		if((CarObj._CarController.PlayerInput.GetButtonDown("Respot")) || (CarObj._CarController.PlayerInput.GetButtonDoublePressDown("RespotDouble")))	
		{
			RespotCar();
		}
		
		if(_collisionDisabled)
		{
			
			_minNoCollisionTimer -= Time.deltaTime;
			// Collision returns only after the minimum time and once the car's current spot is
			// clear, and is rechecked every frame until then.
			if(_minNoCollisionTimer <= 0.0f )
			{
				if(CheckRespotPoint(transform.position))
				{
					if(!PermanentlyDisableCollision)
					{
						_BodyCollider.gameObject.layer = LayerMask.NameToLayer("Cars");		
					}
					_collisionDisabled = false;
				}
			}
		}
		
		if(_respotEffectTimer > 0.0f)
		{
			_respotEffectTimer -= Time.deltaTime;
			float time = _RespotEffectDuration - _respotEffectTimer;
			// Brightness pulses between 0 and 1. With rate 2 at time 0.785 s, sin(1.57) gives 1,
			// which is full colour.
			Color respotColor = CarObj.CarColour * ((Mathf.Sin(time * _RespotEffectRate) + 1.0f) * 0.5f );
			
			if(_RespotRenderer)
			{
				_RespotRenderer.material.SetColor("_TintColor", respotColor * _RespotEffectBrightness);
				_RespotRenderer.enabled = true;
			}
		}
		else
		{
			if(_RespotRenderer)
			{
				_RespotRenderer.enabled = false;
			}
		}
	}
}
