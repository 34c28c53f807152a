/*
 * Holds the Pawn declarations a script can rely on (string, float, core and file natives, plus
 * stock helpers and Float operator overloads) together with extra prototype lines supplied at run
 * time, and writes them all to one text file. The fixed lines live in pawnDefs and the run-time
 * lines in the static externalList. Both are shared by every caller in the process.
 * AddExternalPrototypes and ClearExternalPrototypes change externalList, so WriteToFile includes
 * whatever was added since the last clear. MacroCompiler.Compile calls WriteToFile with its
 * include path right before it starts the compiler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

public class BuiltInNatives 
{
    /// <summary>
    /// Static and shared by all callers; it grows with each AddExternalPrototypes call, keeps
    /// duplicates, and is emptied only by ClearExternalPrototypes.
    /// </summary>
    static List<String> externalList = new List<string>();

    private static string[] pawnDefs = new string[] {
        "native strlen(const string[]);",
        "native strpack(dest[], const source[], maxlength=sizeof dest);",
        "native strunpack(dest[], const source[], maxlength=sizeof dest);",
        "native strcopy(dest[], const source[], maxlength=sizeof dest);",
        "native strcat(dest[], const source[], maxlength=sizeof dest);",
        "native strmid(dest[], const source[], start=0, end=cellmax, maxlength=sizeof dest);",
        "native bool: strins(string[], const substr[], index, maxlength=sizeof string);",
        "native bool: strdel(string[], start, end);",
        "native strcmp(const string1[], const string2[], bool:ignorecase=false, length=cellmax);",
        "native strfind(const string[], const sub[], bool:ignorecase=false, index=0);",
        "native strval(const string[], index=0);",
        "native valstr(dest[], value, bool:pack=false);",
        "native bool: ispacked(const string[]);",
        "native strformat(dest[], size=sizeof dest, bool:pack=false, const format[], {Fixed,Float,_}:...);",
        "native uudecode(dest[], const source[], maxlength=sizeof dest);",
        "native uuencode(dest[], const source[], numbytes, maxlength=sizeof dest);",
        "native memcpy(dest[], const source[], index=0, numbytes, maxlength=sizeof dest);",
        "stock bool: strequal(const string1[], const string2[], bool:ignorecase=false, length=cellmax) return strcmp(string1, string2, ignorecase, length) == 0;",
        // float.inc
        "enum floatround_method { floatround_round,floatround_floor,floatround_ceil,floatround_tozero,floatround_unbiased}",
        "enum anglemode {radian,degrees,grades}",
        "native Float:float(value);",
        "native Float:strfloat(const string[]);",
        "native Float:floatmul(Float:oper1, Float:oper2);",
        "native Float:floatdiv(Float:dividend, Float:divisor);",
        "native Float:floatadd(Float:oper1, Float:oper2);",
        "native Float:floatsub(Float:oper1, Float:oper2);",
        "native Float:floatfract(Float:value);",
        "native floatround(Float:value, floatround_method:method=floatround_round);",
        "native floatcmp(Float:oper1, Float:oper2);",
        "native Float:floatsqroot(Float:value);",
        "native Float:floatpower(Float:value, Float:exponent);",
        "native Float:floatlog(Float:value, Float:base=10.0);",
        "native Float:floatsin(Float:value, anglemode:mode=radian);",
        "native Float:floatcos(Float:value, anglemode:mode=radian);",
        "native Float:floattan(Float:value, anglemode:mode=radian);",
        "native Float:floatabs(Float:value);",
        "#pragma rational Float",
        "native Float:operator*(Float:oper1, Float:oper2) = floatmul;",
        "native Float:operator/(Float:oper1, Float:oper2) = floatdiv;",
        "native Float:operator+(Float:oper1, Float:oper2) = floatadd;",
        "native Float:operator-(Float:oper1, Float:oper2) = floatsub;",
        "native Float:operator=(oper) = float;",
        "stock Float:operator++(Float:oper) return oper+1.0;",
        "stock Float:operator--(Float:oper) return oper-1.0;",
        "stock Float:operator-(Float:oper) return oper^Float:cellmin;            ",
        "stock Float:operator*(Float:oper1, oper2) return floatmul(oper1, float(oper2));",
        "stock Float:operator/(Float:oper1, oper2) return floatdiv(oper1, float(oper2));",
        "stock Float:operator/(oper1, Float:oper2) return floatdiv(float(oper1), oper2);",
        "stock Float:operator+(Float:oper1, oper2) return floatadd(oper1, float(oper2));",
        "stock Float:operator-(Float:oper1, oper2) return floatsub(oper1, float(oper2));",
        "stock Float:operator-(oper1, Float:oper2) return floatsub(float(oper1), oper2);",
        "stock bool:operator==(Float:oper1, Float:oper2) return floatcmp(oper1, oper2) == 0;",
        "stock bool:operator==(Float:oper1, oper2) return floatcmp(oper1, float(oper2)) == 0;",
        "stock bool:operator!=(Float:oper1, Float:oper2) return floatcmp(oper1, oper2) != 0;",
        "stock bool:operator!=(Float:oper1, oper2) return floatcmp(oper1, float(oper2)) != 0;",
        "stock bool:operator>(Float:oper1, Float:oper2) return floatcmp(oper1, oper2) > 0;",
        "stock bool:operator>(Float:oper1, oper2) return floatcmp(oper1, float(oper2)) > 0;",
        "stock bool:operator>(oper1, Float:oper2) return floatcmp(float(oper1), oper2) > 0;",
        "stock bool:operator>=(Float:oper1, Float:oper2) return floatcmp(oper1, oper2) >= 0;",
        "stock bool:operator>=(Float:oper1, oper2) return floatcmp(oper1, float(oper2)) >= 0;",
        "stock bool:operator>=(oper1, Float:oper2) return floatcmp(float(oper1), oper2) >= 0;",
        "stock bool:operator<(Float:oper1, Float:oper2) return floatcmp(oper1, oper2) < 0;",
        "stock bool:operator<(Float:oper1, oper2) return floatcmp(oper1, float(oper2)) < 0;",
        "stock bool:operator<(oper1, Float:oper2) return floatcmp(float(oper1), oper2) < 0;",
        "stock bool:operator<=(Float:oper1, Float:oper2) return floatcmp(oper1, oper2) <= 0;",
        "stock bool:operator<=(Float:oper1, oper2) return floatcmp(oper1, float(oper2)) <= 0;",
        "stock bool:operator<=(oper1, Float:oper2) return floatcmp(float(oper1), oper2) <= 0;",
        "stock bool:operator!(Float:oper) return (_:oper & cellmax) == 0;",
        "forward operator%(Float:oper1, Float:oper2); ",
        "forward operator%(Float:oper1, oper2);",
        "forward operator%(oper1, Float:oper2);",

        // core.inc
        "native print(const string[], foreground=-1, background=-1, highlight=-1);",
        "native printf(const format[], {Float,Fixed,_}:...);",
        "native heapspace();",

        "native funcidx(const name[]);",
        "native numargs();",
        "native getarg(arg, index=0);",
        "native setarg(arg, index=0, value);",

        "native tolower(c);",
        "native toupper(c);",
        "native swapchars(c);",

        "native random(max);",
        "native min(value1, value2);",
        "native max(value1, value2);",
        "native clamp(value, min=cellmin, max=cellmax);",

        "enum filemode { io_read }",
        "enum seek_whence { seek_start,seek_current,seek_end,}",

        "const EOF = -1;", // File I/O error
    
        "native File: fopen(const name[], filemode: mode = io_read);",
        "native bool: fclose(File: handle);",

        "native File: ftemp();",

        "native       fread(File: handle, string[], size = sizeof string, bool: pack = false);",
        "native       fgetchar(File: handle, bool: utf8 = true);",
        "native       fblockread(File: handle, buffer[], size = sizeof buffer);",

        "native       fseek(File: handle, position = 0, seek_whence: whence = seek_start);",

        "native       flength(File: handle);",

        "native       fexist(const pattern[]);",
        "native bool: fmatch(name[], const pattern[], index = 0, size = sizeof name);",

        // file_tools.inc
        "native bool: fstat(name[], &size = 0, &timestamp = 0, &mode = 0, &inode = 0);",
        "native bool: fattrib(const name[], timestamp=0, attrib=0x0f);",
        "native       filecrc(const name[]);",
	};

    /// <summary>
    /// Creates or overwrites fileName, then writes every built-in line followed by every external
    /// line, one per line; with no external prototypes the file holds only the built-ins.
    /// </summary>
    public static void WriteToFile(string fileName)
    {    
        // File.CreateText truncates an existing file and throws if the directory does not exist.
        StreamWriter sw = File.CreateText(fileName);
         
        int i;
        for (i = 0; i < pawnDefs.Length;  i++)
        {
             sw.WriteLine(pawnDefs[i]);
        }
        // External prototypes go after all built-ins, in the order they were added; a line added
        // twice is written twice.
        foreach(string hash in externalList)
        {
            sw.WriteLine(hash);
        }

        // Closing flushes the buffered writer, so the file is complete only after this line.
        sw.Close();
    }

    /// <summary>
    /// Appends to the shared list without checking for duplicates; List.AddRange throws
    /// ArgumentNullException when prototypes is null, leaving the list unchanged.
    /// </summary>
    public static void AddExternalPrototypes(string[] prototypes)
    {
        externalList.AddRange(prototypes);
    }

    /// <summary>
    /// Drops all run-time prototypes, so the next WriteToFile emits only the built-in lines.
    /// </summary>
    public static void ClearExternalPrototypes()
    {
        externalList.Clear();
    }
}
