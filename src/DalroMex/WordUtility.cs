using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace DalroMex.UI
{
	/// <summary>
	/// The chat's bad-word gate. The words are the lines of the BadWords resource; each one found in a
	/// message (whole word, any case) is replaced by asterisks, and the level is how many were found: the
	/// chat boxes warn from level 1 and ban from level 3.
	/// </summary>
	public static class WordUtility
	{
		private static List<string> s_BadWords = null;

		private static List<string> BadWords
		{
			get
			{
				if (s_BadWords == null)
				{
					s_BadWords = new List<string>();
					TextAsset asset = Resources.Load<TextAsset>("BadWords");
					if (asset != null)
					{
						foreach (string line in asset.text.Split('\n'))
						{
							if (line.Trim().Length > 0)
								s_BadWords.Add(line.Trim());
						}
					}
				}
				return s_BadWords;
			}
		}

		public static string ReplaceBadWords(string message, out int level)
		{
			level = 0;
			if (string.IsNullOrEmpty(message))
				return message;
			foreach (string word in BadWords)
			{
				Regex regex = new Regex(@"(?<!\w)" + Regex.Escape(word) + @"(?!\w)", RegexOptions.IgnoreCase);
				level += regex.Matches(message).Count;
				message = regex.Replace(message, new string('*', word.Length));
			}
			return message;
		}
	}
}
