/*
 * Enums that map EXIF tag values to named members. Each underlying type matches how its tag is
 * stored: ushort for 16-bit SHORT tags and byte for single-byte tags. The GPS reference enums use
 * ASCII character codes, so GPSSpeedRef.KilometersPerHour is 75, the code of 'K', and converts
 * straight to the raw tag byte.
 */
namespace ExifLibrary {
	/// <summary>
	/// Compression scheme used for the image data
	/// </summary>
	public enum Compression : ushort {
		/// <summary>
		/// A raw tag value that is not listed, such as 5, can still be cast to Compression, because
		/// C# does not range-check enum casts. Code that reads files should expect unnamed values.
		/// </summary>
		Uncompressed = (ushort)1,
		JPEGCompression = (ushort)6,
	}
	
	/// <summary>
	/// Pixel composition
	/// </summary>
	public enum PhotometricInterpretation : ushort {
		RGB = (ushort)2,
		YCbCr = (ushort)6,
	}
	
	/// <summary>
	/// Used to hold a unit of measure.
	/// </summary>
	public enum ResolutionUnit : ushort {
		Inches = (ushort)2,
		Centimeters = (ushort)3,
	}

	/// <summary>
	/// Represents the layout of the image.
	/// </summary>
	public enum PlanarConfiguration : ushort {
		ChunkyFormat = (ushort)1,
		PlanarFormat = (ushort)2,
	}
	
	/// <summary>
	/// Describes the relative position ( in the horizontal direction ) of 
	/// the chrominance and luminance samples.
	/// </summary>
	public enum YCbCrPositioning : ushort {
		Centered = (ushort)1,
		CoSited = (ushort)2,
	}
	
	/// <summary>
	/// Describes the color space.
	/// </summary>
	public enum ColorSpace : ushort {
		sRGB = (ushort)1,
		Uncalibrated = (ushort)65535,
	}
	
	/// <summary>
	/// Used to signify if the image was processed by an external application.
	/// </summary>
	public enum CustomRendered : ushort {
		/// <summary>
		/// Starts at 0, so default(CustomRendered) is NormalProcess.
		/// </summary>
		NormalProcess = (ushort)0,
		CustomProcess = (ushort)1,
	}
	
	/// <summary>
	/// The digital zoom used when the photo was taken.
	/// </summary>
	public enum ExposureMode : ushort {
		Auto = (ushort)0,
		Manual = (ushort)1,
		AutoBracket = (ushort)2,
	}
	
	/// <summary>
	/// The white balance setting of the camera.
	/// </summary>
	public enum WhiteBalance : ushort {
		/// <summary>
		/// These two omit the ushort cast. The constants still fit, so the values are the same as
		/// with a cast.
		/// </summary>
		Auto = 0,
		Manual = 1,
	}
	
	/// <summary>
	/// The scene type.
	/// </summary>
	public enum SceneCaptureType : ushort {
		Standard = (ushort)0,
		Landscape = (ushort)1,
		Portrait = (ushort)2,
		NightScene = (ushort)3,
	}
	
	/// <summary>
	/// The gain control applied to the image.
	/// </summary>
	public enum GainControl : ushort {
		None = (ushort)0,
		LowGainUp = (ushort)1,
		HighGainUp = (ushort)2,
		LowGainDown = (ushort)3,
		HighGainDown = (ushort)4,
	}
	
	/// <summary>
	/// The degree of image contrast.
	/// </summary>
	public enum Contrast : ushort {
		Normal = (ushort)0,
		Soft = (ushort)1,
		Hard = (ushort)2,
	}
	
	/// <summary>
	/// The degree of image proccessing.
	/// </summary>
	public enum Saturation : ushort {
		Normal = (ushort)0,
		Low = (ushort)1,
		High = (ushort)2,
	}
	
	/// <summary>
	/// The degree of image sharpness.
	/// </summary>
	public enum Sharpness : ushort {
		Normal = (ushort)0,
		Soft = (ushort)1,
		Hard = (ushort)2,
	}

	/// <summary>
	/// The distance to the subject.
	/// </summary>
	public enum SubjectDistanceRange : ushort {
		/// <summary>
		/// Unknown is 0, so default(SubjectDistanceRange) is Unknown.
		/// </summary>
		Unknown = (ushort)0,
		Macro = (ushort)1,
		CloseView = (ushort)2,
		DistantView = (ushort)3,
	}
	
	/// <summary>
	/// The GPS measurement mode.
	/// </summary>
	public enum GPSMeasureMode : byte {
		/// <summary>
		/// '2' is byte 50, the ASCII digit, not the number 2, so comparing against 2 never matches.
		/// </summary>
		TwoDimensional = (byte)'2',
		ThreeDimensional = (byte)'3',
	}
	
	/// <summary>
	/// The unit that is used to express the GPS receiver speed of movement.
	/// </summary>
	public enum GPSSpeedRef : byte {
		KilometersPerHour = (byte)'K',
		MilesPerHour = (byte)'M',
		Knots = (byte)'N',
	}
	
	/// <summary>
	/// The unit that is used to express the distance to the destination.
	/// </summary>
	public enum GPSDistanceRef : byte {
		Kilometers = (byte)'K',
		Miles = (byte)'M',
		Knots = (byte)'N',
	}
	
	/// <summary>
	/// The unit that is used to express the direction.
	/// </summary>
	public enum GPSDirectionRef : byte {
		TrueDirection = (byte)'T',
		MagneticDirection = (byte)'M'
	}
	
	/// <summary>
	/// The altitude reference/unit.
	/// </summary>
	public enum GPSAltitudeRef : byte {
		/// <summary>
		/// Unlike the other GPS references, this is a plain number, 0 or 1, rather than a character
		/// code.
		/// </summary>
		AboveSeaLevel = (byte)0,
		BelowSeaLevel = (byte)1,
	}
	
	/// <summary>
	/// The longitude reference.
	/// </summary>
	public enum GPSLongitudeRef : byte {
		West = (byte)'W',
		East = (byte)'E',
	}
	
	/// <summary>
	/// The latitude reference.
	/// </summary>
	public enum GPSLatitudeRef : byte {
		/// <summary>
		/// Latitude uses N and S, and longitude uses W and E. GPSDistanceRef and GPSSpeedRef share
		/// K, M and N, so their byte values coincide; for example, Knots is 78 in both.
		/// </summary>
		North = (byte)'N',
		South = (byte)'S',
	}
	
	/// <summary>
	/// Indicates whether differential correction is applied to the GPS receiver.
	/// </summary>
	public enum GPSDifferential : ushort {
		MeasurementWithoutDifferentialCorrection = (ushort)0,
		DifferentialCorrectionApplied = (ushort)1,
	}
	
	/// <summary>
	/// The GPS receiver status.
	/// </summary>
	public enum GPSStatus : byte {
		/// <summary>
		/// Character codes again: 'A' is 65 and 'V' is 86.
		/// </summary>
		MeasurementInProgress = (byte)'A',
		MeasurementInteroperability = (byte)'V',
	}
		
	/// <summary>
	/// Type of file source.
	/// </summary>
	public enum FileSource : byte {
		/// <summary>
		/// A single-member enum; any other raw value can still be cast to it but has no name.
		/// </summary>
		DSC = (byte)3,
	}
	
	/// <summary>
	/// Indicates the actual Image Area.
	/// </summary>
	public enum SceneType : byte {
		DirectlyPhotographedImage = (byte)1,
	}
}
