using Newtonsoft.Json.Linq;

/// <summary>
/// One help topic: its title and description.
/// </summary>
public class PR_HelpItem : AldaRex.PR_Resource
{
	public PR_HelpItem(JObject data) : base(data)
	{
	}
}
