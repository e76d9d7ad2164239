// Stand-in for XInputDotNetPure (gamepad rumble, a device): each call is logged.
using System.Globalization;

namespace XInputDotNetPure
{
    public enum PlayerIndex { One }

    public static class GamePad
    {
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            UnityEngine.Debug.Log(string.Format(CultureInfo.InvariantCulture, "GamePad {0} vibration {1:0.##} {2:0.##}", playerIndex, leftMotor, rightMotor));
        }
    }
}
