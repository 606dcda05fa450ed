using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace AldaRex {
	/// <summary>
	/// Myanmar text in the two encodings in use: Unicode (logical order: kinzi, consonant, stacked
	/// consonant, medials, vowels, tones) and Zawgyi (visual order: the e vowel and the medial ra are
	/// typed before the consonant, and several code points are shapes of their own). Both directions
	/// work syllable by syllable: the marks of a syllable are mapped and put in the other order.
	/// </summary>
	public static class PR_CodeConverter {
		/// <summary>
		/// The encoding values under the name the profile boxes use.
		/// </summary>
		public static class MyanmarFontType {
			public const EncodingType None = EncodingType.None;
			public const EncodingType Unicode = EncodingType.Unicode;
			public const EncodingType Zawgyi = EncodingType.Zawgyi;
		}

		const string Kinzi = "\u1004\u103A\u1039";

		// Zawgyi code points that are marks, with their Unicode form. Stacked consonants become
		// virama + consonant.
		static readonly Dictionary<char, string> s_ZawgyiMarks = new Dictionary<char, string> {
			{ '\u1039', "\u103A" }, { '\u103A', "\u103B" }, { '\u103B', "\u103C" }, { '\u107E', "\u103C" },
			{ '\u107F', "\u103C" }, { '\u1080', "\u103C" }, { '\u1081', "\u103C" }, { '\u1082', "\u103C" },
			{ '\u1083', "\u103C" }, { '\u1084', "\u103C" }, { '\u103C', "\u103D" }, { '\u103D', "\u103E" },
			{ '\u1087', "\u103E" }, { '\u1088', "\u103E\u102F" }, { '\u1089', "\u103E\u1030" },
			{ '\u108A', "\u103D\u103E" }, { '\u1033', "\u102F" }, { '\u1034', "\u1030" },
			{ '\u105A', "\u102B\u103A" }, { '\u1094', "\u1037" }, { '\u1095', "\u1037" },
			{ '\u1064', Kinzi }, { '\u108B', Kinzi + "\u102D" }, { '\u108C', Kinzi + "\u102E" },
			{ '\u108D', Kinzi + "\u1036" },
			{ '\u1060', "\u1039\u1000" }, { '\u1061', "\u1039\u1001" }, { '\u1062', "\u1039\u1002" },
			{ '\u1063', "\u1039\u1003" }, { '\u1065', "\u1039\u1005" }, { '\u1066', "\u1039\u1006" },
			{ '\u1067', "\u1039\u1006" }, { '\u1068', "\u1039\u1007" }, { '\u1069', "\u1039\u1008" },
			{ '\u106C', "\u1039\u100B" }, { '\u106D', "\u1039\u100C" }, { '\u1070', "\u1039\u100F" },
			{ '\u1071', "\u1039\u1010" }, { '\u1072', "\u1039\u1010" }, { '\u1073', "\u1039\u1011" },
			{ '\u1074', "\u1039\u1011" }, { '\u1075', "\u1039\u1012" }, { '\u1076', "\u1039\u1013" },
			{ '\u1077', "\u1039\u1014" }, { '\u1078', "\u1039\u1015" }, { '\u1079', "\u1039\u1016" },
			{ '\u107A', "\u1039\u1017" }, { '\u107B', "\u1039\u1018" }, { '\u1093', "\u1039\u1018" },
			{ '\u107C', "\u1039\u1019" }, { '\u1085', "\u1039\u101C" }, { '\u1096', "\u1039\u1010\u103D" },
		};

		// Zawgyi code points that are consonant shapes or ligatures.
		static readonly Dictionary<char, string> s_ZawgyiBases = new Dictionary<char, string> {
			{ '\u106A', "\u1009" }, { '\u106B', "\u100A" }, { '\u108F', "\u1014" }, { '\u1090', "\u101B" },
			{ '\u1086', "\u103F" }, { '\u106E', "\u100D\u1039\u100D" }, { '\u106F', "\u100D\u1039\u100E" },
			{ '\u1091', "\u100F\u1039\u100D" }, { '\u1092', "\u100B\u1039\u100C" }, { '\u1097', "\u100B\u1039\u100B" },
		};

		static readonly Regex s_ZawgyiSigns = new Regex(
			"[\u105A\u1060-\u1097]" +                                   // Zawgyi-only shapes
			"|(^|[^\u1000-\u1021\u1039-\u103E])\u1031" +              // e vowel before its consonant
			"|(^|[^\u1000-\u1021])\u103B[\u1000-\u1021]" +              // medial ra before its consonant
			"|\u1039(?![\u1000-\u1021])" +                              // asat written as 1039
			"|[\u1033\u1034]");
		static readonly Regex s_Myanmar = new Regex("[\u1000-\u109F]");

		public static EncodingType DetectEncoding(string text) {
			if (string.IsNullOrEmpty(text) || !s_Myanmar.IsMatch(text))
				return EncodingType.None;
			return s_ZawgyiSigns.IsMatch(text) ? EncodingType.Zawgyi : EncodingType.Unicode;
		}

		static bool IsBase(char c) {
			return (c >= '\u1000' && c <= '\u102A') || c == '\u103F' || (c >= '\u1040' && c <= '\u1049')
				|| (c >= '\u104C' && c <= '\u104F');
		}

		// Zawgyi marks typed before their consonant: the e vowel and the medial ra shapes.
		static bool IsZawgyiPreMark(char c) {
			return c == '\u1031' || c == '\u103B' || (c >= '\u107E' && c <= '\u1084');
		}

		static bool IsUnicodeMark(char c) {
			return c >= '\u102B' && c <= '\u103E';
		}

		// Unicode order of the marks after a consonant.
		static int Rank(string unit) {
			switch (unit[0]) {
			case '\u1039': return 1;
			case '\u103B': return 2;
			case '\u103C': return 3;
			case '\u103D': return 4;
			case '\u103E': return 5;
			case '\u1031': return 6;
			case '\u102D': case '\u102E': case '\u1032': return 7;
			case '\u102F': case '\u1030': return 8;
			case '\u102B': case '\u102C': return 9;
			case '\u1036': return 10;
			case '\u1037': return 11;
			case '\u103A': return 12;
			case '\u1038': return 13;
			default: return 14;
			}
		}

		// Splits a Unicode sequence into units: a virama with its consonant, a kinzi, or one mark.
		static void AddUnits(List<string> units, string unicode) {
			int i = 0;
			while (i < unicode.Length) {
				if (unicode.Substring(i).StartsWith(Kinzi)) {
					units.Add(Kinzi);
					i += 3;
				} else if (unicode[i] == '\u1039' && i + 1 < unicode.Length) {
					units.Add(unicode.Substring(i, 2));
					i += 2;
				} else {
					units.Add(unicode[i].ToString());
					i++;
				}
			}
		}

		public static string ConvertZawgyiToUnicode(string text) {
			if (string.IsNullOrEmpty(text))
				return text;
			StringBuilder output = new StringBuilder();
			int i = 0;
			while (i < text.Length) {
				// marks typed before the consonant: e vowel, medial ra
				List<string> pre = new List<string>();
				int start = i;
				while (i < text.Length && IsZawgyiPreMark(text[i]))
					AddUnits(pre, s_ZawgyiMarks.ContainsKey(text[i]) ? s_ZawgyiMarks[text[i++]] : text[i++].ToString());
				if (i >= text.Length || !(IsBase(text[i]) || s_ZawgyiBases.ContainsKey(text[i]))) {
					if (i == start) {
						// a lone mark or any other text
						char c = text[i++];
						output.Append(s_ZawgyiMarks.ContainsKey(c) ? s_ZawgyiMarks[c] : c.ToString());
					} else {
						foreach (string unit in pre)
							output.Append(unit);
					}
					continue;
				}
				char baseChar = text[i++];
				string baseText = s_ZawgyiBases.ContainsKey(baseChar) ? s_ZawgyiBases[baseChar] : baseChar.ToString();
				List<string> marks = new List<string>(pre);
				while (i < text.Length && !IsZawgyiPreMark(text[i]) && (IsUnicodeMark(text[i]) || s_ZawgyiMarks.ContainsKey(text[i]))) {
					char c = text[i++];
					AddUnits(marks, s_ZawgyiMarks.ContainsKey(c) ? s_ZawgyiMarks[c] : c.ToString());
				}
				if (marks.Remove(Kinzi))
					output.Append(Kinzi);
				output.Append(baseText);
				foreach (string unit in SortByRank(marks))
					output.Append(unit);
			}
			return output.ToString();
		}

		public static string ConvertUnicodeToZawgyi(string text) {
			if (string.IsNullOrEmpty(text))
				return text;
			Dictionary<string, char> stacks = new Dictionary<string, char>();
			foreach (KeyValuePair<char, string> pair in s_ZawgyiMarks) {
				if (pair.Value.Length == 2 && pair.Value[0] == '\u1039' && !stacks.ContainsKey(pair.Value))
					stacks.Add(pair.Value, pair.Key);
			}
			StringBuilder output = new StringBuilder();
			int i = 0;
			while (i < text.Length) {
				bool kinzi = text.Substring(i).StartsWith(Kinzi) && i + 3 < text.Length && IsBase(text[i + 3]);
				if (kinzi)
					i += 3;
				if (!IsBase(text[i])) {
					output.Append(ToZawgyiMark(text[i++]));
					continue;
				}
				char baseChar = text[i++];
				List<string> marks = new List<string>();
				while (i < text.Length && IsUnicodeMark(text[i])) {
					if (text[i] == '\u1039' && i + 1 < text.Length) {
						marks.Add(text.Substring(i, 2));
						i += 2;
					} else {
						marks.Add(text[i++].ToString());
					}
				}
				if (marks.Remove("\u1031"))
					output.Append('\u1031');
				if (marks.Remove("\u103C"))
					output.Append('\u103B');
				output.Append(baseChar == '\u103F' ? '\u1086' : baseChar);
				if (kinzi)
					output.Append('\u1064');
				foreach (string unit in marks) {
					if (unit.Length == 2)
						output.Append(stacks.ContainsKey(unit) ? stacks[unit].ToString() : "\u1039" + unit[1]);
					else
						output.Append(ToZawgyiMark(unit[0]));
				}
			}
			return output.ToString();
		}

		static string ToZawgyiMark(char c) {
			switch (c) {
			case '\u103A': return "\u1039";
			case '\u103B': return "\u103A";
			case '\u103C': return "\u103B";
			case '\u103D': return "\u103C";
			case '\u103E': return "\u103D";
			default: return c.ToString();
			}
		}

		static List<string> SortByRank(List<string> units) {
			List<string> sorted = new List<string>(units);
			// stable: equal ranks keep their order
			for (int i = 1; i < sorted.Count; i++) {
				string unit = sorted[i];
				int j = i - 1;
				while (j >= 0 && Rank(sorted[j]) > Rank(unit)) {
					sorted[j + 1] = sorted[j];
					j--;
				}
				sorted[j + 1] = unit;
			}
			return sorted;
		}
	}
}
