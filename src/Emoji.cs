/// <summary>
/// The 32 emojis of Box_Emojis, sent between seats as their int value; the order is that of the emoji
/// sprites and of EmojiManager.animEmojis.
/// </summary>
public enum Emoji
{
	Emoji01, Emoji02, Emoji03, Emoji04, Emoji05, Emoji06, Emoji07, Emoji08,
	Emoji09, Emoji10, Emoji11, Emoji12, Emoji13, Emoji14, Emoji15, Emoji16,
	Emoji17, Emoji18, Emoji19, Emoji20, Emoji21, Emoji22, Emoji23, Emoji24,
	Emoji25, Emoji26, Emoji27, Emoji28, Emoji29, Emoji30, Emoji31, Emoji32
}
