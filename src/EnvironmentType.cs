/// <summary>
/// Where a room belongs (the environment room property): the public tables of a stake, or a private
/// room that its creator named.
/// </summary>
public enum EnvironmentType
{
	Public,
	Private
}
