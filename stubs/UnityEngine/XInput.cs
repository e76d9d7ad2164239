// Stand-in for XInputDotNetPure (gamepad rumble, a device): each call is logged and the last values
// are kept per player.
using System.Collections.Generic;
using System.Globalization;

namespace XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }

    public static class GamePad
    {
        public static readonly Dictionary<PlayerIndex, (float left, float right)> Vibration = new Dictionary<PlayerIndex, (float, float)>();

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            Vibration[playerIndex] = (leftMotor, rightMotor);
            UnityEngine.Debug.Log(string.Format(CultureInfo.InvariantCulture, "GamePad {0} vibration {1:0.##} {2:0.##}", playerIndex, leftMotor, rightMotor));
        }
    }
}
