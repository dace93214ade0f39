using System;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Converts Arabic letters to presentation forms chosen by their neighbours, then reorders each
/// line so it reads right-to-left on a left-to-right renderer.
/// </summary>
public sealed class Arabization {
    /// <summary>
    /// Column indices into the lookup tables; column 0 holds the base code point.
    /// </summary>
    const int endIdx = 1, iniIdx = 2, midIdx = 3, isoIdx = 4;

    const int lamUnicode = 0x0644;

    private Arabization() {
    }

    #region Data Arrays
    /// <summary>
    /// Lam followed by one of these alefs collapses into one ligature glyph; only the End (after a
    /// joining letter) and Ini columns are read.
    /// </summary>
    static readonly int[,] lamalefarray = new int[,] {
        //                      Code    End     Ini     Mid     Iso
        /* alef, madda */ { 0x0622, 0xFEF6, 0xFEF5, 0xFEF6, 0xFEF5 },
        /* alef, hamza above */ { 0x0623, 0xFEF8, 0xFEF7, 0xFEF8, 0xFEF7 },
        /* alef, hamza below */ { 0x0625, 0xFEFA, 0xFEF9, 0xFEFA, 0xFEF9 },
        /* alef */ { 0x0627, 0xFEFC, 0xFEFB, 0xFEFC, 0xFEFB },
    };
    /// <summary>
    /// Rows must stay contiguous from 0x0621 upward: Arabize indexes a row as (char - 0x0621), so
    /// 0x0628 maps to row 7. A zero form means the character is dropped from the output.
    /// </summary>
    static readonly int[,] lookupArray = new int[,] {
        //                      Code    End     Ini     Mid     Iso
        /* hamza */ { 0x0621, 0xFE80, 0xFE80, 0xFE80, 0xFE80 },
        /* alef, mad */ { 0x0622, 0xFE82, 0xFE81, 0xFE82, 0xFE81 },
        /* alef, hamza above */ { 0x0623, 0xFE84, 0xFE83, 0xFE84, 0xFE83 },
        /* waw, hamza above */ { 0x0624, 0xFE86, 0xFE85, 0xFE86, 0xFE85 },
        /* alef, hamza below */ { 0x0625, 0xFE88, 0xFE87, 0xFE88, 0xFE87 },
        /* yeh, hamza above */ { 0x0626, 0xFE8A, 0xFE8B, 0xFE8C, 0xFE89 },
        /* alef */ { 0x0627, 0xFE8E, 0xFE8D, 0xFE8E, 0xFE8D },
        /* beh */ { 0x0628, 0xFE90, 0xFE91, 0xFE92, 0xFE8F },
        /* teh marbuta */ { 0x0629, 0xFE94, 0xFE93, 0xFE93, 0xFE93 },
        /* teh */ { 0x062A, 0xFE96, 0xFE97, 0xFE98, 0xFE95 },
        /* theh */ { 0x062B, 0xFE9A, 0xFE9B, 0xFE9C, 0xFE99 },
        /* jeem */ { 0x062C, 0xFE9E, 0xFE9F, 0xFEA0, 0xFE9D },
        /* hah */ { 0x062D, 0xFEA2, 0xFEA3, 0xFEA4, 0xFEA1 },
        /* khah */ { 0x062E, 0xFEA6, 0xFEA7, 0xFEA8, 0xFEA5 },
        /* dal */ { 0x062F, 0xFEAA, 0xFEA9, 0xFEAA, 0xFEA9 },
        /* thal */ { 0x0630, 0xFEAC, 0xFEAB, 0xFEAC, 0xFEAB },
        /* reh */ { 0x0631, 0xFEAE, 0xFEAD, 0xFEAE, 0xFEAD },
        /* zain */ { 0x0632, 0xFEB0, 0xFEAF, 0xFEB0, 0xFEAF },
        /* seen */ { 0x0633, 0xFEB2, 0xFEB3, 0xFEB4, 0xFEB1 },
        /* sheen */ { 0x0634, 0xFEB6, 0xFEB7, 0xFEB8, 0xFEB5 },
        /* sad */ { 0x0635, 0xFEBA, 0xFEBB, 0xFEBC, 0xFEB9 },
        /* dad */ { 0x0636, 0xFEBE, 0xFEBF, 0xFEC0, 0xFEBD },
        /* tah */ { 0x0637, 0xFEC2, 0xFEC3, 0xFEC4, 0xFEC1 },
        /* zah */ { 0x0638, 0xFEC6, 0xFEC7, 0xFEC8, 0xFEC5 },
        /* ain */ { 0x0639, 0xFECA, 0xFECB, 0xFECC, 0xFEC9 },
        /* ghain */ { 0x063A, 0xFECE, 0xFECF, 0xFED0, 0xFECD },

        /* Letters with no forms */
        { 0x063B, 0, 0, 0, 0 },
        { 0x063C, 0, 0, 0, 0 },
        { 0x063D, 0, 0, 0, 0 },
        { 0x063E, 0, 0, 0, 0 },
        { 0x063F, 0, 0, 0, 0 },

        /* tatweel */ { 0x0640, 0x0640, 0x0640, 0x0640, 0x0640 },
        /* feh */ { 0x0641, 0xFED2, 0xFED3, 0xFED4, 0xFED1 },
        /* qaf */ { 0x0642, 0xFED6, 0xFED7, 0xFED8, 0xFED5 },
        /* kaf */ { 0x0643, 0xFEDA, 0xFEDB, 0xFEDC, 0xFED9 },
        /* lam */{ lamUnicode, 0xFEDE, 0xFEDF, 0xFEE0, 0xFEDD },
        /* meem */ { 0x0645, 0xFEE2, 0xFEE3, 0xFEE4, 0xFEE1 },
        /* noon */ { 0x0646, 0xFEE6, 0xFEE7, 0xFEE8, 0xFEE5 },
        /* heh */ { 0x0647, 0xFEEA, 0xFEEB, 0xFEEC, 0xFEE9 },
        /* waw */ { 0x0648, 0xFEEE, 0xFEED, 0xFEEE, 0xFEED },
        /* alef maksura */ { 0x0649, 0xFEF0, 0xFEEF, 0xFEF0, 0xFEEF },
        /* yeh */ { 0x064A, 0xFEF2, 0xFEF3, 0xFEF4, 0xFEF1 },

        /* fathatan */{ 0x064B, 0, 0, 0, 0 },
        /* dammatan */{ 0x064C, 0, 0, 0, 0 },
        /* kasratan */{ 0x064D, 0, 0, 0, 0 },
        /* fatha */ { 0x064E, 0, 0, 0, 0 },
        /* damma */{ 0x064F, 0, 0, 0, 0 },

        /* kasra */ { 0x0650, 0, 0, 0, 0 },
        /* shadda */{ 0x0651, 0, 0, 0, 0 },

        /* sukun */        { 0x0652, 0, 0, 0, 0 }
        };
        #endregion
        #region sorting
        // array of all characters that will be used once converted to arabic
        static readonly int[] arabicArray;
        // the starting index into the arabicArray that can be used to speed up the search
        static readonly int arabicSearchStart;

        // sets of characters used in the logic of conversion
        static readonly int[] set1 = new int[] {
    0x0626, 0x0628, 0x062A, 0x062B, 0x062C, 0x062D,	0x062E, 0x0633,
    0x0634, 0x0635, 0x0636, 0x0637,	0x0638, 0x0639, 0x063A, 0x0640,
    0x0641, 0x0642, 0x0643, 0x0644,	0x0645, 0x0646, 0x0647, 0x064A
};

/// <summary>
/// Letters that take a joined form after them but never join to the letter that follows; they count
/// only as the next character, never as the previous one. Kept sorted for BinarySearch.
/// </summary>
static readonly int[] set2 = new int[] {
    0x0622, 0x0623, 0x0624, 0x0625, 0x0627,	0x0629, 0x062F, 0x0630,
    0x0631, 0x0632, 0x0648, 0x0649
};

// function definitions for building aforementioned arrays
static int[] Array2Table(int[,] array) {
    // Flattens row by row, so row r, column c lands at r * 5 + c.
    int[] table = new int[array.Length];

    for (int index = 0; index < array.GetLength(0); index++) {
        for (int i = 0; i < array.GetLength(1); i++) {
            table[index * array.GetLength(1) + i] = array[index, i];
        }
    }
    return table;
}

static Arabization() {
    arabicArray = Array2Table(lookupArray);

    // Every base code and form is pooled and sorted so IsArabic can binary search it.
    QuickSort(arabicArray, 0, arabicArray.Length - 1);

    arabicSearchStart = 0;

    // The zero entries sort first; searches start past them so 0 is never matched. Relies on at
    // least one non-zero entry.
    while (arabicArray[arabicSearchStart] == 0) {
        arabicSearchStart++;
    }
}


/// <summary>
/// Sorts in place, recursing on the smaller part and looping on the larger to keep stack depth
/// logarithmic.
/// </summary>
static void QuickSort(int[] array, int left, int right) {
    do {
        int i = left;
        int j = right;

        int x = array[(i + j) >> 1];

        do {
            while (array[i] < x) i++;
            while (x < array[j]) j--;

            if (i > j) break;

            if (i < j) {
                int temp = array[i];
                array[i] = array[j];
                array[j] = temp;
            }

            i++; j--;
        } while (i <= j);

        if (j - left <= right - i) {
            if (left < j) {
                QuickSort(array, left, j);
            }
            left = i;
        } else {
            if (i < right) {
                QuickSort(array, i, right);
            }
            right = j;
        }
    } while (left < right);
}

/// <summary>
/// Searches the array using a binary search.
/// </summary>
/// <param name="array">The array to search in.</param>
/// <param name="val">The item to search for in the array.</param>
/// <returns>If the array does contain the value the return value will be the index
/// where it was found, otherwise it will be the bitwise complement of the last middle value used
/// to seach in the array.</returns>
static int BinarySearch(int[] array, int val) {
    // Only the pooled table skips its leading zeros; the sets have none.
    int first = (ReferenceEquals(array, arabicArray) ? arabicSearchStart : 0);
    int last = array.Length - 1;
    while (first <= last) {
        int mid = (first + last) >> 1;

        int cVal = array[mid];

        if (cVal == val) {
            return mid;
        }

        if (cVal < val) {
            first = mid + 1;
        } else {
            last = mid - 1;
        }
    }
    // Negative when not found, so callers test the result against 0.
    return ~first;
}
#endregion

/// <summary>
/// Will perform a binary search over the of different characters for a specific 
/// character.  Used for conversion to arabic characters.
/// </summary>
/// <param name="ch">Character to check for.</param>
/// <returns>True if the character is arabic false is returned otherwise.</returns>
static bool IsArabic(char ch) {
    int a = (int)ch;

    // Cheap rejection of anything outside the 0x06xx and 0xFExx blocks before searching.
    if (((a & 0xFF00) != 0x0600) && ((a & 0xFF00) != 0xFE00))
        return false;

    return (BinarySearch(arabicArray, a) >= 0);
}

/// <summary>
/// Checks if the value is a part of the generic arabic unicode set.
/// </summary>
/// <param name="ch">The character to check for.</param>
/// <returns>Returns true if the value was in the range of the generic unicode set, 
/// false is returned otherwise.</returns>
static bool IsGenericArabic(char ch) {
    int a = ch;
    return (a >= 0x0621 && a <= 0x064A);
}

/// <summary>
/// <para>Used for checking for arabic characters that are special.
/// Binary search is used for performance reasons.</para>
/// </summary>
/// <param name="ch">Character to check for.</param>
/// <returns>True if the value was in the set.</returns>
static bool IsInSet1(char ch) {
    return (BinarySearch(set1, ch) >= 0);
}

/// <summary>
/// <para>Used for checking for arabic characters that are special.
/// Binary search is used for performace reasons.</para>
/// </summary>
/// <param name="ch">Character to check for.</param>
/// <returns>True if the character was found in the set.</returns>
static bool IsInSet2(char ch) {
    return (BinarySearch(set2, ch) >= 0);
}

/// <summary>
/// Reverses length characters starting at index in place; stops at the midpoint, so length 0 or 1
/// changes nothing.
/// </summary>
static void StringReverse(StringBuilder input, int index, int length) {
    for (int x = 0; x < length; x++) {
        int y = (length - x) - 1;

        if (y <= x)
            break;

        char temp = input[index + y];
        input[index + y] = input[x + index];
        input[x + index] = temp;
    }
}

static void StringReverse(StringBuilder input) {
    StringReverse(input, 0, input.Length);
}

static void ArabicReverse(StringBuilder input) {
    // Literal backslash-n sequences still in the text become real breaks so each line is reversed
    // on its own.
    input.Replace("\\n", "\n");

    string[] lines = input.ToString().Split('\n');

    input.Remove(0, input.Length);

    for (int x = 0; x < lines.Length; x++) {
        StringBuilder newLine = new StringBuilder(lines[x]);
        ArabicReverseLine(newLine);
        if (x > 0) {
            input.Append("\n");
        }
        input.Append(newLine.ToString());
    }
}

/// <summary>
/// Reverses the whole line, then re-reverses each run of non-Arabic characters so Latin words and
/// numbers read left-to-right again.
/// </summary>
static void ArabicReverseLine(StringBuilder input) {
    StringReverse(input);

    for (int x = 0; x < input.Length; x++) {
        if (!IsArabic(input[x])) {
            int startIndex = x;

            int length = 0;
            while ((x + length) < input.Length && !IsArabic(input[x + length])) {
                length++;
            }

            StringReverse(input, startIndex, length);
            // The loop's own increment lands x on the first character after the run.
            x += length - 1;
        }
    }
}

static bool SkipArabicReverse(char c) {
    var reg = new Regex("[a-zA-Z]");

    return char.IsDigit(c) || reg.IsMatch(c.ToString()) || (c == '[') || (c == ']') || (c == '{') || (c == '-') || (c == '}');
}

/// <summary>
/// <para>Will encode any added arabic characters into the input and then
/// will reverse the necessary parts for them to be displayed correctly.</para>
/// </summary>
/// <param name="input">String to encode.</param>
/// <returns>Encoded string.</returns>
public static string Arabize(string input) {

    // The builder shrinks as characters are removed; indexCorrection tracks the builder position
    // matching input[i].
    StringBuilder inputBuilder = new StringBuilder(input);
    int indexCorrection = 0;

    for (int i = 0; i < input.Length; i++, indexCorrection++) {
        char cChar = input[i];
        bool nextChar;
        bool previousChar;

        if (cChar == '\r') {
            // Remove this character

            inputBuilder.Remove(indexCorrection, 1);
            // Cancels the loop's increment since nothing was kept at this position.
            indexCorrection--;
            continue;
        }

        if (cChar == '\\' && (i + 1) < input.Length && input[i + 1] == 'n') {
            // Replace \n with char code

            inputBuilder.Remove(indexCorrection, 1);
            // Two characters become one: drop the backslash, overwrite the n, skip it in input,
            // and keep indexCorrection moving with the single kept character.
            inputBuilder[indexCorrection] = '\n';
            i++;
            continue;
        }

        if (cChar == '^') {
            inputBuilder.Remove(indexCorrection, 1);
            indexCorrection--;
            continue;
        }

        // Row offset from hamza; values from 0 up to the row count mean a base Arabic letter.
        int temp = ((int)cChar) - lookupArray[0, 0];

        if (temp >= 0 && temp < lookupArray.GetLength(0)) {
            if (i == input.Length - 1) {
                // Last char in the string

                nextChar = false;
            } else {
                nextChar = (IsInSet1(input[i + 1]) || IsInSet2(input[i + 1]));
            }

            if (i == 0) {
                // First char in the string

                previousChar = false;
            } else {
                // Only set1 letters join to the letter after them, so only they make the current
                // letter take a joined form.
                previousChar = IsInSet1(input[i - 1]);
            }

            if (nextChar && cChar == lamUnicode) {
                // Lamalef
                char nextCharacter = input[i + 1];

                int n = 0;
                for (; n < lamalefarray.GetLength(0); n++) {
                    if (nextCharacter == lamalefarray[n, 0]) {
                        // Chooses End when joined from before, otherwise Ini; the alef is removed
                        // and skipped since the ligature replaces both.
                        inputBuilder[indexCorrection] = (char)lamalefarray[n, previousChar ? 3 : 2];
                        inputBuilder.Remove(indexCorrection + 1, 1);
                        i++;
                        break;
                    }
                }

                if (n < lamalefarray.GetLength(0)) {
                    // Continue to the main loop
                    continue;
                }
                // Was not able to find a matching character in the lamalef array
            }

            #region Main Conversion
            if (nextChar && previousChar) {
                inputBuilder[indexCorrection] = (char)lookupArray[temp, 3];
            } else if (previousChar && !nextChar) {
                inputBuilder[indexCorrection] = (char)lookupArray[temp, 1];
            } else if (!previousChar && nextChar) {
                inputBuilder[indexCorrection] = (char)lookupArray[temp, 2];
            } else if (!previousChar && !nextChar) {
                inputBuilder[indexCorrection] = (char)lookupArray[temp, 4];
            }

            // Diacritics and letters with no forms hold zero and are removed here.
            if (inputBuilder[indexCorrection] == '\0') {
                inputBuilder.Remove(indexCorrection, 1);
                indexCorrection--;
            }
            #endregion
        } else if (IsArabic(cChar)) {
            // This character was in the Arabic character range but was not found.
            return input;
        }
    }

    // Reordering runs after shaping, because shaping looks at neighbours in logical order.
    ArabicReverse(inputBuilder);
    return inputBuilder.ToString();
}

/// <summary>
/// Goes through input and looks for Arabic letters to see if any Arabic exists.
/// </summary>
/// <param name="input">Text to analyze for arabic.</param>
/// <returns>True if any arabic exists in the text.</returns>
static public bool CheckArabic(string input) {
    StringBuilder inputBuilder = new StringBuilder(input);

    for (int i = 0; i < input.Length; i++) {
        char cChar = input[i];
        if (IsArabic(cChar)) {
            return true;
        }
    }
    return false;
}
}
