/// <summary>
/// Audio categories SFX, MUSIC and AMBIENT, with SFX as the default value.
/// </summary>
public enum EAudioType{SFX, MUSIC, AMBIENT};
