/*
 * Builds the fallback mapping for a joystick that no other profile recognises. The constructor
 * fills the inherited name, dead-zone, joystick-name and mapping fields, and IsKnown always
 * reports false. Every raw axis 0–19 and button 0–19 is passed through to the generic Analog and
 * Button controls of the same index. Axes 0 and 1 also drive the left stick.
 */
namespace InControl
{
	// @cond nodoc
	public sealed class UnknownUnityDeviceProfile : UnityInputDeviceProfile
	{
		public UnknownUnityDeviceProfile( string joystickName )
		{
			// With joystickName "Pad X" the result is "Unknown Device (Pad X)", while an empty
			// name leaves just "Unknown Device". A null name passes the check and yields "Unknown
			// Device ()", because concatenating null adds nothing.
			Name = "Unknown Device";

			if (joystickName != string.Empty)
			{
				Name = Name + " (" + joystickName + ")";
			}

			Meta = string.Empty;

			// Unit sensitivity and dead-zone bounds of 0.2 and 0.9 hold for the whole profile,
			// since the mappings below set no values of their own.
			Sensitivity = 1.0f;
			LowerDeadZone = 0.2f;
			UpperDeadZone = 0.9f;

			SupportedPlatforms = null;

			// The array always holds exactly the one name passed in, even when it is empty, so the
			// profile describes only the device it was created for.
			JoystickNames = new string[] { joystickName };

			// The first four entries map axis source 0 to left-stick left and right and source 1
			// to up and down. The twenty that follow expose raw axes 0–19 one to one, so axes 0
			// and 1 feed both the stick and Analog0 and Analog1.
			AnalogMappings = new InputControlMapping[]
			{
					LeftStickLeftMapping( Analog0 ),
					LeftStickRightMapping( Analog0 ),
					LeftStickUpMapping( Analog1 ),
					LeftStickDownMapping( Analog1 ),
					new InputControlMapping { Handle = "Analog 0", Source = Analog( 0 ), Target = InputControlType.Analog0 },
					new InputControlMapping { Handle = "Analog 1", Source = Analog( 1 ), Target = InputControlType.Analog1 },
					new InputControlMapping { Handle = "Analog 2", Source = Analog(  2 ), Target = InputControlType.Analog2 },
					new InputControlMapping { Handle = "Analog 3", Source = Analog(  3 ), Target = InputControlType.Analog3 },
					new InputControlMapping { Handle = "Analog 4", Source = Analog(  4 ), Target = InputControlType.Analog4 },
					new InputControlMapping { Handle = "Analog 5", Source = Analog(  5 ), Target = InputControlType.Analog5 },
					new InputControlMapping { Handle = "Analog 6", Source = Analog(  6 ), Target = InputControlType.Analog6 },
					new InputControlMapping { Handle = "Analog 7", Source = Analog(  7 ), Target = InputControlType.Analog7 },
					new InputControlMapping { Handle = "Analog 8", Source = Analog(  8 ), Target = InputControlType.Analog8 },
					new InputControlMapping { Handle = "Analog 9", Source = Analog(  9 ), Target = InputControlType.Analog9 },
					new InputControlMapping { Handle = "Analog 10", Source = Analog( 10 ), Target = InputControlType.Analog10 },
					new InputControlMapping { Handle = "Analog 11", Source = Analog( 11 ), Target = InputControlType.Analog11 },
					new InputControlMapping { Handle = "Analog 12", Source = Analog( 12 ), Target = InputControlType.Analog12 },
					new InputControlMapping { Handle = "Analog 13", Source = Analog( 13 ), Target = InputControlType.Analog13 },
					new InputControlMapping { Handle = "Analog 14", Source = Analog( 14 ), Target = InputControlType.Analog14 },
					new InputControlMapping { Handle = "Analog 15", Source = Analog( 15 ), Target = InputControlType.Analog15 },
					new InputControlMapping { Handle = "Analog 16", Source = Analog( 16 ), Target = InputControlType.Analog16 },
					new InputControlMapping { Handle = "Analog 17", Source = Analog( 17 ), Target = InputControlType.Analog17 },
					new InputControlMapping { Handle = "Analog 18", Source = Analog( 18 ), Target = InputControlType.Analog18 },
					new InputControlMapping { Handle = "Analog 19", Source = Analog( 19 ), Target = InputControlType.Analog19 },
			};

			// Buttons 0–19 map straight to Button0–Button19 with matching handles, and any higher
			// button index is left without a mapping by this profile.
			ButtonMappings = new InputControlMapping[]
			{
					new InputControlMapping { Handle = "Button 0", 	Source = Button( 0 ),  Target = InputControlType.Button0 },
					new InputControlMapping { Handle = "Button 1",	Source = Button( 1 ),  Target = InputControlType.Button1 },
					new InputControlMapping { Handle = "Button 2",	Source = Button( 2 ),  Target = InputControlType.Button2 },
					new InputControlMapping { Handle = "Button 3",	Source = Button( 3 ),  Target = InputControlType.Button3 },
					new InputControlMapping { Handle = "Button 4",	Source = Button( 4 ),  Target = InputControlType.Button4 },
					new InputControlMapping { Handle = "Button 5",	Source = Button( 5 ),  Target = InputControlType.Button5 },
					new InputControlMapping { Handle = "Button 6",	Source = Button( 6 ),  Target = InputControlType.Button6 },
					new InputControlMapping { Handle = "Button 7",	Source = Button( 7 ),  Target = InputControlType.Button7 },
					new InputControlMapping { Handle = "Button 8",	Source = Button( 8 ),  Target = InputControlType.Button8 },
					new InputControlMapping { Handle = "Button 9",	Source = Button( 9 ),  Target = InputControlType.Button9 },
					new InputControlMapping { Handle = "Button 10",	Source = Button( 10 ), Target = InputControlType.Button10 },
					new InputControlMapping { Handle = "Button 11",	Source = Button( 11 ), Target = InputControlType.Button11 },
					new InputControlMapping { Handle = "Button 12",	Source = Button( 12 ), Target = InputControlType.Button12 },
					new InputControlMapping { Handle = "Button 13",	Source = Button( 13 ), Target = InputControlType.Button13 },
					new InputControlMapping { Handle = "Button 14",	Source = Button( 14 ), Target = InputControlType.Button14 },
					new InputControlMapping { Handle = "Button 15",	Source = Button( 15 ), Target = InputControlType.Button15 },
					new InputControlMapping { Handle = "Button 16",	Source = Button( 16 ), Target = InputControlType.Button16 },
					new InputControlMapping { Handle = "Button 17",	Source = Button( 17 ), Target = InputControlType.Button17 },
					new InputControlMapping { Handle = "Button 18",	Source = Button( 18 ), Target = InputControlType.Button18 },
					new InputControlMapping { Handle = "Button 19",	Source = Button( 19 ), Target = InputControlType.Button19 },
			};
		}


		/// <summary>
		/// Sealed so that no subclass can make this fallback profile report itself as a recognised
		/// device.
		/// </summary>
		public override sealed bool IsKnown
		{
			get { return false; }
		}
	}
	// @endcond
}
