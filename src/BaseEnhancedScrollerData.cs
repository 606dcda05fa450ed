using AldaRex;

/// <summary>
/// A server record shown as a row of a dashboard list (EnhancedScroller). socialType says what kind of
/// record it is; CastData then gives the row the record under the member of its kind (news), which the
/// row's cell reads.
/// </summary>
public class BaseEnhancedScrollerData : PR_Resource
{
	public SocialType socialType = SocialType.None;
	public PR_News news;

	public BaseEnhancedScrollerData() : base()
	{
	}

	public void CastData()
	{
		news = socialType == SocialType.News ? this as PR_News : null;
	}
}
