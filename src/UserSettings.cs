/// <summary>
/// The player's settings.
/// </summary>
public class UserSettings {

	public static bool SoundEnabled = true;
}
