/*
 * Edits a fixed-length text in place, treating position 2 as a separator that the caret steps
 * over. Typing overwrites one character with its upper-case form. Backspace and Delete write '0'
 * instead of removing anything, so the text length never changes.
 */
using System;

namespace RecoveryTools.Helpers;

public class MacAddressHelper
{
    public static (string NewText, int NewCaretPosition) ConvertTextInput(
        string currentText, int caretIndex, char inputChar)
    {
        var charArray = currentText.ToCharArray();

        if (charArray.Length == caretIndex)
        {
            // A caret at the very end overwrites the last character and stays at the end.
            charArray[^1] = char.ToUpper(inputChar);
        }
        else
        {
            // A caret on the separator writes into the character after it.
            if (caretIndex == 2) caretIndex++;
            charArray[caretIndex] = char.ToUpper(inputChar);
            caretIndex++;
            // After writing, the caret skips the separator. For example, caret 1 writes index 1,
            // moves to 2 and then to 3.
            if (caretIndex == 2)
            {
                caretIndex++;
            }
        }

        var newText = new string(charArray);
        return (newText, Math.Min(caretIndex, newText.Length));
    }


    public static (string NewText, int NewCaretPosition) ProcessBackspace(
        string currentText, int caretIndex)
    {
        switch (caretIndex)
        {
            case 0: return (currentText, caretIndex);
            // Caret 3 sits just after the separator, so Backspace clears index 1 and leaves the
            // caret there. Otherwise the character before the caret is cleared, e.g. caret 5
            // clears index 4 and returns caret 4.
            case 3:
                caretIndex = 1;
                break;
            default:
            {
                caretIndex--;
                break;
            }
        }

        var charArray = currentText.ToCharArray();
        charArray[caretIndex] = '0';
        return (new string(charArray), caretIndex);
    }

    public static (string NewText, int NewCaretPosition) ProcessDelete(
        string currentText, int caretIndex)
    {
        if (caretIndex == 2) caretIndex = caretIndex + 1;

        // Only positions 1, 3 and 4 are cleared, and the caret does not move after clearing. Caret
        // 0 or a caret past 4 returns the text unchanged.
        if (caretIndex > 4 || caretIndex == 0)
        {
            return (currentText, caretIndex);
        }

        var charArray = currentText.ToCharArray();
        charArray[caretIndex] = '0';

        return (new string(charArray), caretIndex);
    }
}
