/// <summary>
/// What a scroller row holds (BaseEnhancedScrollerData.socialType): CastData hands the row on under the
/// member of its kind.
/// </summary>
public enum SocialType
{
	None,
	News,
	ChatMessage
}
