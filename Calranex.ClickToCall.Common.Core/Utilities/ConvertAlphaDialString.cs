/*
 * Replaces letters in a dial string with the telephone keypad digits that carry them. Digits,
 * punctuation and every other character pass through unchanged, and the length stays the same.
 */
using System;

namespace Calranex.ClickToCall.Common.Core.Utilities
{
	/// <summary>
	/// Converts any alpha characters in a string to their numeric equivalency.
	/// </summary>
	public class ConvertAlphaDialString
	{
     /// <summary>
     /// Convert any alphanumeric characters in the passed dial string to
     /// their equivalent numeric representation.
     /// </summary>
     /// <param name="dialString">The original dial string to convert.</param>
     /// <returns></returns>
     public static string convertToNumeric(string dialString)
     {
          // Null and empty input are returned as they are, so a null caller value comes back as
          // null, not as an exception.
          if((dialString==null)||(dialString.Length==0))
          {
               return dialString;
          }

          // Each position in a char array copy is overwritten in place, so characters never shift.
          char[] charArray = dialString.ToCharArray();

          for ( int i = 0 ; i<charArray.Length ; i++)
          {
               char c= charArray[i];
               // Both cases follow the keypad: three letters per key, except PQRS on 7 and WXYZ on
               // 9. For example, "1-800-FLOWERS" becomes "1-800-3569377". Letters outside A–Z have
               // no case and stay as they are.
               switch(c)
               {
                    case 'A':case 'B':case 'C':case 'a':case 'b':case 'c':
                         charArray[i]='2';
                         break;
                    case 'D':case 'E':case 'F':case 'd':case 'e':case 'f':
                         charArray[i]='3';
                         break;
                    case 'G':case 'H':case 'I':case 'g':case 'h':case 'i':
                         charArray[i]='4';
                         break;
                    case 'J':case 'K':case 'L':case 'j':case 'k':case 'l':
                         charArray[i]='5';
                         break;
                    case 'M':case 'N':case 'O':case 'm':case 'n':case 'o':
                         charArray[i]='6';
                         break;
                    case 'P':case 'Q':case 'R':case 'S':case 'p':case 'q':case 'r':case 's':
                         charArray[i]='7';
                         break;
                    case 'T':case 'U':case 'V':case 't':case 'u':case 'v':
                         charArray[i]='8';
                         break;
                    case 'W':case 'X':case 'Y':case 'Z':case 'w':case 'x':case 'y':case 'z':
                         charArray[i]='9';
                         break;
               }
          }

          return new string(charArray);
     }
	}
}
