namespace MelmevelEnums {
	/// <summary>
	/// How the user's view is driven: first person (optionally with an overview camera) or by the
	/// automatic camera.
	/// </summary>
	public enum CameraAndControlMode {
		First_Person_Active,
		First_Person_Active_Plus_Overview,
		Auto_Camera_Control
	}

	/// <summary>
	/// Which flight phases of a scenario are played; ALL plays the whole flight phase track.
	/// </summary>
	public enum FlightPhasesToSimulate {
		ALL
	}

	/// <summary>
	/// Languages of the voices and subtitles; every language but Italiano uses the non-Italian texts.
	/// </summary>
	public enum MelmevelSupportedLanguages {
		Italiano,
		English
	}

	/// <summary>
	/// Where the user's view is shown; the flat screen comes first, so it is the default.
	/// </summary>
	public enum OutputDevice {
		Monitor,
		OculusRift
	}
}
