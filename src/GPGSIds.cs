/// <summary>
/// Static holder of const achievement identifier strings; as constants, their values are copied
/// into each caller when it is compiled.
/// </summary>
public static class GPGSIds {
	public const string achievement_upcoming_fashion_designer = "YOUR_ACHIEVEMENT_ID_UPCOMING_FASHION_DESIGNER"; // <-- Upcoming Fashion Designer achievement
	public const string achievement_designer_gold = "YOUR_ACHIEVEMENT_ID_DESIGNER_GOLD"; // <-- Designer Gold achievement
}
