/// <summary>
/// The particle effects GameResources would load from Resources/ParticleEffects/&lt;name&gt;; Count is the
/// size of the table (none are named by the game's files).
/// </summary>
public enum ParticleType
{
	Count
}
