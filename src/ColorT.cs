/*
 * Fixed palette of shared colors built from Color32 byte values (0–255 per channel), which convert
 * to Color's 0–1 floats; for example, alpha 200 becomes about 0.78. The fields are static and
 * writable, so a change made anywhere is seen by every reader.
 */
using UnityEngine;

public static class ColorT{
	public static Color cDefault = new Color32(58,133,255,200);
	public static Color cHighlight = new Color32(119,162,204,255);

	/// <summary>
	/// Alpha 15 is about 0.06, nearly transparent.
	/// </summary>
	public static Color cEventWaveDefault = new Color32(255,255,255,15);
	public static Color cEventWaveMatch2 = new Color32(52,80,103,255);
	public static Color cEventWaveMatch1 = new Color32(255,205,0,255);


	public static Color cNum1 = new Color32(96,160,191,255);
	public static Color cNum2 = new Color32(96,191,171,255);
	public static Color cNum3 = new Color32(96,191,101,255);
	public static Color cNum4 = new Color32(154,191,96,255);
	public static Color cNum5 = new Color32(191,180,96,255);
	public static Color cNum6 = new Color32(191,157,96,255);
	public static Color cNum7 = new Color32(191,125,96,255);
	public static Color cNum8 = new Color32(191,106,96,255);
	public static Color cNum9 = new Color32(191,96,129,255);



	public static Color c2Default = new Color32(255,255,255,35);

	/// <summary>
	/// The nine c2Num entries form three groups of three identical colors: 1–3, 4–6 and 7–9.
	/// </summary>
	public static Color c2Num1 = new Color32(92,144,169,255);
	public static Color c2Num2 = new Color32(92,144,169,255);
	public static Color c2Num3 = new Color32(92,144,169,255);
	public static Color c2Num4 = new Color32(71,121,156,255);
	public static Color c2Num5 = new Color32(71,121,156,255);
	public static Color c2Num6 = new Color32(71,121,156,255);
	public static Color c2Num7 = new Color32(102,139,171,255);
	public static Color c2Num8 = new Color32(102,139,171,255);
	public static Color c2Num9 = new Color32(102,139,171,255);
}
