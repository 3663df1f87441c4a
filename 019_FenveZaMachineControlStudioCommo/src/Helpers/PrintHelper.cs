using System.Drawing;
using System.IO;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
	/// <summary>
	/// 	Provides definition for various printing elements.
	/// </summary>
	public static class PrintHelper
	{
		private const string text = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_";

		/// <summary>
		/// A function to print certain text at a certain rectangle position on a page.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> where the text will be printed.</param>
		/// <param name="pageRect">The <see cref="Rectangle"/> representing the page where the text will be printed.</param>
		/// <param name="nConsumedHeight">The nConsumedHeight parameter indicates the portion of the page that was consumed by the text.</param>
		/// <param name="reader">The <see cref="StringReader"/> where the text is stored.</param>
		/// <returns><c>true</c> if some text remains to be printed, otherwise <c>false</c>.</returns>
		public static bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight, StringReader reader)
		{
			using (var regularFont = new Font(FontFamily.GenericSansSerif, 8.25f))
			{
				// Line height is measured on a sample of letters, digits and underscore, plus one
				// pixel of spacing, so every line uses the same step.
				int lineHeight = g.MeasureString(text, regularFont).ToSize().Height + 1;

				int currentY = pageRect.Top;


				string currentLineText;
				while (reader.Peek() != -1)
				{
					// A line that does not fit is left in the reader and is
					// printed on the next page.
					if (currentY + lineHeight > pageRect.Bottom)
					{
						// Tells the caller how much of the page was used before breaking.
						nConsumedHeight = currentY - pageRect.Top;
						return true;
					}

					currentLineText = reader.ReadLine();
					g.DrawString(currentLineText, regularFont, Brushes.Black, pageRect.Left, currentY);

					currentY += lineHeight;
				}

				nConsumedHeight = currentY - pageRect.Top;
				return false;
			}
		}

		/// <summary>
		/// A function to print certain text at a certain rectangle position on a page.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> where the text will be printed.</param>
		/// <param name="pageRect">The <see cref="Rectangle"/> representing the page where the text will be printed.</param>
		/// <param name="nConsumedHeight">The nConsumedHeight parameter indicates the portion of the page that was consumed by the text.</param>
		/// <param name="reader">The <see cref="StringReader"/> where the text is stored.</param>
		/// <param name="titleStrs">An array of strings to be emphasized when printing on a page.</param>
		/// <returns><c>true</c> if some text remains to be printed, otherwise <c>false</c>.</returns>
		public static bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight, StringReader reader, string[] titleStrs)
		{
			using (var regularFont = new Font(FontFamily.GenericSansSerif, 8.25f))
			using (var boldFont = new Font(FontFamily.GenericSansSerif, 8.25f, FontStyle.Bold))
			{
				int lineHeight = g.MeasureString(text, regularFont).ToSize().Height + 1;

				int currentY = pageRect.Top;

				// Despite the name, true means exactly one title string, which takes the
				// single-contains path; an empty array takes the loop and never bolds.
				bool titleStrsIsEmpty = titleStrs.Length == 1;

				string currentLineText;
				while (reader.Peek() != -1)
				{
					if (currentY + lineHeight > pageRect.Bottom)
					{
						nConsumedHeight = currentY - pageRect.Top;
						return true;
					}

					currentLineText = reader.ReadLine();
					if (titleStrsIsEmpty)
					{
						// Any line containing a title string, anywhere in it, is printed bold.
						g.DrawString(currentLineText, currentLineText.Contains(titleStrs[0]) ? boldFont : regularFont, Brushes.Black, pageRect.Left, currentY);
					}
					else
					{
						bool conditionIsTrue = false;
						foreach (string titleStr in titleStrs)
						{
							if (currentLineText.Contains(titleStr))
							{
								conditionIsTrue = true;
								break;
							}
						}
						g.DrawString(currentLineText, conditionIsTrue ? boldFont : regularFont, Brushes.Black, pageRect.Left, currentY);
					}

					currentY += lineHeight;
				}

				nConsumedHeight = currentY - pageRect.Top;
				return false;
			}
		}
	}
}
