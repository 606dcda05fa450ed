/// <summary>
/// What a daily quest counts; the names are the quest "type" strings the server sends.
/// </summary>
public enum DailyQuestType
{
	shan_koe_mee_2x,
	shan_koe_mee_3x,
	shan_koe_mee_5x,
	shan_koe_mee_auto,
	poker_two_pairs,
	poker_straight,
	poker_flush,
	poker_full_house,
	poker_four_of_a_kind,
	poker_royal_straight,
	show_two_pairs,
	show_straight,
	show_flush,
	show_full_house,
	show_four_of_a_kind,
	show_royal_straight
}
