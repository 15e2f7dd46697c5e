// Stand-in for the XInput gamepad driver: no device is reached, each pad's motor values are kept for the host to show.
using System.Collections.Generic;

namespace XInputDotNetPure
{
	/// <summary>
	/// Only One here; XInputDotNetPure also has Two, Three and Four.
	/// </summary>
	public enum PlayerIndex { One }

	public static class GamePad
	{
		public static Dictionary<PlayerIndex, (float Left, float Right)> Motors = new Dictionary<PlayerIndex, (float, float)>();

		public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
		{
			Motors[playerIndex] = (leftMotor, rightMotor);
		}
	}
}
