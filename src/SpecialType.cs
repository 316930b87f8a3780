/// <summary>
/// Special kind of a board cell, stored in the level data's "type" array. Every cell so far is
/// Default.
/// </summary>
public enum SpecialType
{
	Default,
}
