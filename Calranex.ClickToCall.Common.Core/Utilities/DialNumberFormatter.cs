using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Calranex.ClickToCall.Common.Core.Utilities
{
     /// <summary>
	/// Class that will be used to 'format' the target numbers (strings)
	/// to a format that Calranex CallManager can recognize.
	/// </summary>
	public class DialNumberFormatter
	{
          static DialNumberFormatter NumberFormatter;
		
          /// <summary>
          /// Checked in this order, each once and only at the start. "Telephone" must come before
          /// "Tel", or "Telephone" would lose only "Tel" and leave "ephone", which becomes the
          /// digits "374663".
          /// </summary>
          static string[] CommonStringsToRemove = 
			{
				"phone:",
				"Phone:",
				"phone",
				"Phone",
				"Telephone",
				"telephone",
				"Tel",
				"tel"
				};

          /// <summary>
          /// Creates the shared instance on the first call and returns that same instance
          /// afterwards.
          /// </summary>
          public static DialNumberFormatter GetInstance()
          {
               if(NumberFormatter == null)
               {
                    NumberFormatter = new DialNumberFormatter();
               }
               return NumberFormatter;   
          }


		/// <summary>
		/// Function to clean a given target string by removing unwanted characters
		/// such as HEX characters, brackets (), packs and so on.
		/// </summary>
		/// <param name="dialString">Target string to clean up.</param>
		/// <returns>Cleaned string, i.e. only contains numbers, * and/or #.</returns>
		public string FormatToValidString(string dialString)
		{
			//Wrap the block in a try-catch, in case we find issues with the
			//string. If we get an error, return the original string if possible.
			try 
			{
                //We have to Build a StringBuilder beforehand since these function update 
                //StringBuilder object instead of returning a new string.
                StringBuilder tempString = new StringBuilder(dialString);

                //Strings that contain: '+' and ( '-' and '.' ) must've been presented in a TAPI aware service, 
                //such as Outlook phone book, except the case that '+' could indicate a MODEM dial. As such, 
                //we should remove brackets before '+' as well as '+'. 
                int plusIndex = dialString.IndexOf("+");
                // The '+' goes back in front of the digits that the text before it cleans to, so
                // "Tel +44 20" gives "+4420".
                if (plusIndex > 0)
                    plusIndex = FormatToValidString(dialString.Substring(0, plusIndex)).Length;
                // Runs only when the input has a '+', and must come before RemoveBraces, which
                // would break up "(0". Example: "+44 (0)20 7946" ends as "+44207946", not
                // "+440207946".
                if(plusIndex >= 0)
                    tempString = RemoveBracedZeros(tempString);

                // Removes '%' escapes before the other steps, e.g. "555%20123" becomes "555123".
                tempString = RemoveHexCharacters(tempString);
                tempString = RemoveBraces(tempString);
                tempString = RemoveHyphens(tempString);
                tempString = RemovePoints(tempString);
                tempString = RemoveUnderScores(tempString);
                tempString = RemoveQuotes(tempString);
                tempString = RemoveSpaces(tempString);

                // Prefix removal runs after spaces are gone, so "Tel 555" becomes "Tel555" and
                // then "555". Only the listed spellings match: "TEL555" keeps its letters and
                // later becomes "835555".
                dialString = RemoveUndialableStrings(tempString.ToString());
				// Drops everything except letters, digits, '#' and '*', the '+' included. The '+'
				// is re-added below at plusIndex, which is 0 for a leading '+'.
				dialString = StripString(dialString);
                
                // Letters are converted only after prefix removal; converted any earlier, the
                // prefixes would already be digits and could no longer match.
                dialString = ConvertAlphaNumberToNumeric(dialString);
                
				//Put back the '+' if it was stripped.
				if ( (plusIndex <= dialString.Length) && (plusIndex >= 0))
					dialString = dialString.Insert(plusIndex,"+");
			}
			catch (Exception)
			{
			}
			
			// Null input throws inside the try and comes back as null. Any other exception returns
			// whatever dialString held when it was thrown.
			return dialString;
		}


        /// <summary>
        /// Accepts up to 32 characters with one optional '+'; everything else must be digits, '#'
        /// or '*'. An empty string passes and a null string throws.
        /// </summary>
        public bool IsValidDialString(string dialString)
        {
            return IsStringAtMost32Chars(dialString) && IsStringAllNumeric(dialString);
        }

        /// <summary>
        /// The limit is inclusive and counts the '+', so exactly 32 characters pass.
        /// </summary>
        private bool IsStringAtMost32Chars(string dialString)
        {
            return dialString.Length <= 32;
        }

        private bool IsStringAllNumeric(string dialString)
        {
            // Only the first '+' is removed, so a second '+' fails the pattern.
            int plusIndex = dialString.IndexOf("+");
            if ( plusIndex >= 0)
                dialString = dialString.Remove(plusIndex, 1);            

            return System.Text.RegularExpressions.Regex.IsMatch(dialString, "^[0-9#*]*$");
        }
		
        /// <summary>
		/// Remove all non alpha-numeric characters from a target string.
		/// </summary>
		/// <param name="targetString">Target string to operate on.</param>
		/// <returns>String result without anymore puncuation markers.</returns>
		private string StripString(string targetString)
		{
			// Letters are kept here because the keypad conversion that follows needs them.
			return Regex.Replace
				(targetString, @"[^A-Za-z0-9#*]", "");
		}

        /// <summary>
        /// Determines is a given string is completely alphanumeric [0-9], [a-z], [A-Z].
        /// </summary>
        /// <param name="targetString">Target string to check.</param>
        /// <returns></returns>
        private bool IsStringAlphaNumeric(string targetString)
		{
			return Regex.IsMatch(targetString,@"^\w*$");
		}

		/// <summary>
		/// Function will remove any non-numeric hex character that may be imbeded in
		/// the dialable string.
		/// </summary>
		/// <param name="targetString">String to operate on.</param>
		/// <returns>String without Hex characters.</returns>
		private StringBuilder RemoveHexCharacters(StringBuilder targetString)
		{
			//Loop through all characters in the string so we can strip the hex
			//characters.
			try 
			{
                char[] charArray = targetString.ToString().ToCharArray();
                // Stops two short of the end so both characters after a '%' exist. A '%' in the
                // last two positions is left in place.
                int arrayMax = charArray.Length - 2;
				
				//Start at character 0, since we don't want to strip single %.
                for ( int strIndex = 0; strIndex < arrayMax; strIndex++ )
				{
					//Look for the '%'.
                    if ( charArray[strIndex].CompareTo( '%' ) == 0 )
					{
						//Check for the hex character coding, if so strip it.
                        if ( ( charArray[strIndex + 1] <= 'F' ) && ( charArray[strIndex + 2] <= 'F' ) )
						{
                            // Any two characters not above 'F' qualify: digits, 'A'-'F' and most
                            // punctuation. Lower-case letters sort above 'F', so "%2f" stays.
                            // Replace removes every copy of the triple, while the scan keeps
                            // reading the snapshot taken at the start.
                            string tempString = "%" + charArray[strIndex + 1].ToString() + charArray[strIndex + 2].ToString();
                            targetString.Replace(tempString,"");
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return targetString;
		}
     
		private StringBuilder RemoveBracedZeros(StringBuilder targetString)
		{
            // Removes "(0" and ")0" wherever they occur, not only right after the '+'.
            targetString.Replace("(0","");
            targetString.Replace(")0","");
			return targetString;
		}
		/// <summary>
		/// Function will remove brackets () in the string.
		/// </summary>
		/// <param name="targetString">String to update.</param>
		/// <returns>String without brackets.</returns>
		private StringBuilder RemoveBraces(StringBuilder targetString)
		{
            targetString.Replace("(","");
            targetString.Replace(")","");
			return targetString;
		}

		/// <summary>
		/// Function will remove hyphens '-' from a string.
		/// </summary>
		/// <param name="targetString">String to strip.</param>
		/// <returns>String without any hyphens.</returns>
		private StringBuilder RemoveHyphens(StringBuilder targetString)
		{
            return 	targetString.Replace("-","");
			
		}

        /// <summary>
        /// Function will remove quotes from a string.
        /// </summary>
        /// <param name="targetString">String to strip.</param>
        /// <returns>String without any quotes.</returns>
        private StringBuilder RemoveQuotes(StringBuilder targetString)
        {
            return targetString.Replace("\"", "");

        }

		/// <summary>
		/// Function will remove underscores from a string.
		/// </summary>
		/// <param name="targetString">String to strip.</param>
		/// <returns>String without any underscore.</returns>
		private StringBuilder RemoveUnderScores(StringBuilder targetString)
		{
			return targetString.Replace("_","");
		}

       /// <summary>
        /// Function will remove points from a string.
        /// </summary>
        /// <param name="targetString">String to strip.</param>
        /// <returns>String without any points.</returns>
        private StringBuilder RemovePoints(StringBuilder targetString)
        {
            return targetString.Replace(".", "");
        }

		/// <summary>
		/// Function will remove commas from a string.
		/// </summary>
		/// <param name="targetString">String to strip.</param>
		/// <returns>String without any commas.</returns>
		private StringBuilder RemoveCommas(StringBuilder targetString)
		{
			return targetString.Replace(",","");
		}

		/// <summary>
		/// Function will remove spaces from a string.
		/// </summary>
		/// <param name="targetString">String to strip.</param>
		/// <returns>String without any spaces.</returns>
		private StringBuilder RemoveSpaces(StringBuilder targetString)
		{
			return targetString.Replace(" ","");
		}
		/// <summary>
		/// Function that will remove a known prefix or substring from a given target string.
		/// </summary>
		/// <param name="targetString">String to operate on.</param>
		/// <returns>String passed in, but updated to fix definition.</returns>
		public string RemoveUndialableStrings(string targetString)
		{
			// Each later prefix is tested against what the earlier ones left, e.g. "phone:" is
			// removed first and "phone" then looks at the remainder.
			foreach(string removeString in CommonStringsToRemove)
			{
				targetString = RemoveStartString(targetString,removeString);
			}
			
			return targetString;
		}	
		
		/// <summary>
		/// Function that will remove a known prefix or substring from a given target string.
		/// </summary>
		/// <param name="targetString">String to operate on.</param>
		/// <param name="removeString">String to remove from the target.</param>
		/// <returns>String passed in, but updated to fix definition.</returns>
		private string RemoveStartString(string targetString,string removeString)
		{
			if(targetString.StartsWith(removeString))
			{
				return targetString.Remove(0,removeString.Length);
			}

		return targetString;
		}

		/// <summary>
		/// Function will determine if the dialable string has alpha characters and convert
		/// the value to numeric.
		/// </summary>
		/// <param name="dialString">Original dial string.</param>
		/// <returns>Updated dial string with numeric values only.</returns>
		private string ConvertAlphaNumberToNumeric(string dialString)
		{
			//Loop through the list of characters in the string and convert.
			return ConvertAlphaDialString.convertToNumeric(dialString);
		}

        private static void Main(string[] args)
        {
            DialNumberFormatter format = DialNumberFormatter.GetInstance();

            // Shows one sample conversion: "0000WERTY" yields "000093789".
            System.Windows.Forms.MessageBox.Show("0000WERTY is " + format.ConvertAlphaNumberToNumeric("0000WERTY"));
        }
	}
}
