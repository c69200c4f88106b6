/*
 * Stand-in for InControl's control types and device manager. A gamepad is connected only by the
 * player's `gamepad` command (AttachDevice): InputManager.Devices lists it and OnDeviceAttached is
 * raised. A device has no controls of its own; the players' actions read the keyboard (see
 * PlayerActions.cs). The profile classes are what src/InControl/UnknownUnityDeviceProfile builds
 * its mapping table from.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	public enum InputControlType
	{
		LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
		DPadUp, DPadDown, DPadLeft, DPadRight,
		Action1, Action2, Action3, Action4,
		LeftBumper, RightBumper, Start, Options,
		Analog0, Analog1, Analog2, Analog3, Analog4, Analog5, Analog6, Analog7, Analog8, Analog9,
		Analog10, Analog11, Analog12, Analog13, Analog14, Analog15, Analog16, Analog17, Analog18, Analog19,
		Button0, Button1, Button2, Button3, Button4, Button5, Button6, Button7, Button8, Button9,
		Button10, Button11, Button12, Button13, Button14, Button15, Button16, Button17, Button18, Button19
	}

	/// <summary>A connected controller.</summary>
	public class InputDevice
	{
	}

	public static class InputManager
	{
		private static readonly List<InputDevice> m_devices = new List<InputDevice>();

		public static event Action<InputDevice> OnDeviceAttached;

		public static ReadOnlyCollection<InputDevice> Devices
		{
			get { return m_devices.AsReadOnly(); }
		}

		/// <summary>Lists the device as connected and raises OnDeviceAttached.</summary>
		public static void AttachDevice(InputDevice p_device)
		{
			m_devices.Add(p_device);
			if (OnDeviceAttached != null)
			{
				OnDeviceAttached(p_device);
			}
		}
	}

	/// <summary>A raw joystick axis or button of Unity's input manager, by index.</summary>
	public struct InputControlSource
	{
		public readonly bool IsButton;
		public readonly int Index;

		public InputControlSource(bool p_isButton, int p_index)
		{
			IsButton = p_isButton;
			Index = p_index;
		}
	}

	public class InputControlMapping
	{
		public string Handle;
		public InputControlSource Source;
		public InputControlType Target;
	}

	/// <summary>Base of the joystick profiles: a device's name, dead zones and mapping tables.</summary>
	public class UnityInputDeviceProfile
	{
		public string Name { get; protected set; }
		public string Meta { get; protected set; }
		public float Sensitivity { get; protected set; }
		public float LowerDeadZone { get; protected set; }
		public float UpperDeadZone { get; protected set; }
		public string[] SupportedPlatforms { get; protected set; }
		public string[] JoystickNames { get; protected set; }
		public InputControlMapping[] AnalogMappings { get; protected set; }
		public InputControlMapping[] ButtonMappings { get; protected set; }

		public virtual bool IsKnown
		{
			get { return true; }
		}

		protected static InputControlSource Analog0 = Analog(0);
		protected static InputControlSource Analog1 = Analog(1);

		protected static InputControlSource Analog(int p_index)
		{
			return new InputControlSource(false, p_index);
		}

		protected static InputControlSource Button(int p_index)
		{
			return new InputControlSource(true, p_index);
		}

		protected static InputControlMapping LeftStickLeftMapping(InputControlSource p_analog)
		{
			return new InputControlMapping { Handle = "Left Stick Left", Source = p_analog, Target = InputControlType.LeftStickLeft };
		}

		protected static InputControlMapping LeftStickRightMapping(InputControlSource p_analog)
		{
			return new InputControlMapping { Handle = "Left Stick Right", Source = p_analog, Target = InputControlType.LeftStickRight };
		}

		protected static InputControlMapping LeftStickUpMapping(InputControlSource p_analog)
		{
			return new InputControlMapping { Handle = "Left Stick Up", Source = p_analog, Target = InputControlType.LeftStickUp };
		}

		protected static InputControlMapping LeftStickDownMapping(InputControlSource p_analog)
		{
			return new InputControlMapping { Handle = "Left Stick Down", Source = p_analog, Target = InputControlType.LeftStickDown };
		}
	}
}
