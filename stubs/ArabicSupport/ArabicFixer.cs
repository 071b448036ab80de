// Replacement for the ArabicSupport store asset, written from Menu's calls: each Arabic or Farsi
// letter takes its isolated, final, initial or medial presentation form from its neighbours, and
// the text is reversed, so that it reads right in a left-to-right Text.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArabicSupport;

public static class ArabicFixer {

	// Each letter's first presentation form (isolated, then final, initial and medial) and its
	// number of forms: 4 joins on both sides, 2 only to the letter before it, 1 to neither.
	private static readonly Dictionary<char, (int form, int count)> letters = new()
	{
		['\u067E'] = (0xFB56, 4), ['\u0686'] = (0xFB7A, 4), ['\u0698'] = (0xFB8A, 2),
		['\u06A9'] = (0xFB8E, 4), ['\u06AF'] = (0xFB92, 4), ['\u06CC'] = (0xFBFC, 4)
	};

	static ArabicFixer()
	{
		// U+0621 to U+063A, then U+0641 to U+064A: their forms follow one another from U+FE80.
		string counts = "12222424244444222244444444" + "4444444224";
		int form = 0xFE80;
		for (int i = 0; i < counts.Length; i++)
		{
			letters[(char)(i < 26 ? 0x0621 + i : 0x0641 + i - 26)] = (form, counts[i] - '0');
			form += counts[i] - '0';
		}
	}

	private static bool IsTashkeel(char c) => c >= '\u064B' && c <= '\u0652';

	public static string Fix(string text) => Fix(text, false, false);

	public static string Fix(string text, bool showTashkeel, bool useHinduNumbers)
	{
		if (!text.Any(letters.ContainsKey))
			return text;
		string kept = new string(text.Where(c => showTashkeel || !IsTashkeel(c)).ToArray());
		char[] shaped = new char[kept.Length];
		for (int i = 0; i < kept.Length; i++)
		{
			char c = kept[i];
			shaped[i] = useHinduNumbers && c >= '0' && c <= '9' ? (char)(c - '0' + 0x0660) : c;
			if (!letters.TryGetValue(c, out var letter))
				continue;
			char before = kept.Take(i).LastOrDefault(n => !IsTashkeel(n));
			char after = kept.Skip(i + 1).FirstOrDefault(n => !IsTashkeel(n));
			bool joinsBefore = letter.count > 1 && letters.TryGetValue(before, out var b) && b.count == 4;
			bool joinsAfter = letter.count == 4 && letters.TryGetValue(after, out var a) && a.count > 1;
			shaped[i] = (char)(letter.form + (joinsBefore ? 1 : 0) + (joinsAfter ? 2 : 0));
		}
		Array.Reverse(shaped);
		return new string(shaped);
	}
}
