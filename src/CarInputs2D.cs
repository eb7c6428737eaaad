/*
 * Turns four pressed or released button flags into the throttle, brake and steering values the
 * base controller reads. The button callbacks store each button's pressed state, and the GetInput
 * override converts those flags whenever the base UpdateInput polls input. The base then treats
 * braking as negative throttle and adds the player's axes on top.
 */
using UnityEngine;
using EasyWiFi.ServerBackchannels;
using WebSocketSharp;
using WebSocketSharp.Server;
using EasyWiFi.Core;

public class CarInputs2D : CarController2D {

    public bool _NetworkThrottle;
    public bool _NetworkBrake;
    public bool _NetworkLeft;
    public bool _NetworkRight;

    private WebSocketServer _server;
    private int _port = 8081;
    private FloatServerBackchannel _speedo;

    void Start() { }

    /// <summary>
    /// Stops the WebSocket server on quit; the null check skips this when no server exists.
    /// </summary>
    void OnApplicationQuit() {
        if (_server != null) {
            _server.Stop();
        }
    }

    private class Controls : WebSocketService {
        private CarInputs2D _CarInputs;
        public Controls(CarInputs2D carInputs) {
            _CarInputs = carInputs;
        }
        protected override void OnMessage(MessageEventArgs e) {
            // Splits the message on ':' and switches on the first token; text without ':' still
            // gives one token.
            string[] eventData = e.Data.Split(':');
            
            Debug.Log(e.Data);
            switch (eventData[0]) {
                case "A":
                    break;

                case "S":
                    break;
            }
        }
    }

    public void brake(ButtonControllerType button) {
        _NetworkBrake = button.BUTTON_STATE_IS_PRESSED;
    }
    
    public void accel(ButtonControllerType button) {
        _NetworkThrottle = button.BUTTON_STATE_IS_PRESSED;
    }

    public void left(ButtonControllerType button) {
        _NetworkLeft = button.BUTTON_STATE_IS_PRESSED;
    }

    public void right(ButtonControllerType button) {
        _NetworkRight = button.BUTTON_STATE_IS_PRESSED;
    }

    protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput)
    {
        // Each flag maps to 0 or 1. With throttle and brake both held, base UpdateInput subtracts
        // 1, so 1 - 1 = 0 before axis input.
        throttleInput = _NetworkThrottle ? 1 : 0;
        brakeInput = _NetworkBrake ? 1 : 0;

        steerInput = 0;
        // if both steering buttons are pressed, left takes priority (arbitrary)
        if (_NetworkLeft)
        {
            steerInput = -1;
        }
        else if (_NetworkRight)
        {
            steerInput = 1;
        }
        else
        {
            steerInput = 0;
        }
    }
}
