/*
 * Builds temporary JSON or XML project files from "key=value" strings and evaluates a response at
 * one frequency. Json and Xml split each string through Pairs, wrap the results in a MODEL
 * document with ID 1, PLANT, COMP_OPTIONS and a COMP list, and Write saves it under a random temp
 * name and returns the path.
 */
using System;
using System.IO;
using System.Linq;
using System.Numerics;

/// <summary>
/// Writes small project files to a temp folder, and evaluates a response at one frequency.
/// Values are given as "key=value key=value".
/// </summary>
static class Project
{
    public delegate void Response(int array_length, double[] Freq_Array, Complex[] Freq_Response);

    public static string Json(string plant, string options = "", params string[] comps)
    {
        // Every value is written as a JSON string, e.g. "Fsw=100000" becomes "Fsw": "100000".
        return Write(".json", "{ \"MODEL\": { \"ID\": \"1\", \"PLANT\": { " + JsonPairs(plant) + " }, \"COMP_OPTIONS\": { " + JsonPairs(options)
            + " }, \"COMP\": [ " + string.Join(", ", comps.Select(c => "{ " + JsonPairs(c) + " }")) + " ] } }");
    }

    public static string Xml(string plant, string options = "", params string[] comps)
    {
        // Compensators are numbered from 1 as elements COMP1, COMP2 and so on, nested inside COMP.
        return Write(".xml", "<MODEL><ID>1</ID><PLANT>" + XmlNodes(plant) + "</PLANT><COMP_OPTIONS>" + XmlNodes(options) + "</COMP_OPTIONS><COMP>"
            + string.Concat(comps.Select((c, i) => "<COMP" + (i + 1) + ">" + XmlNodes(c) + "</COMP" + (i + 1) + ">")) + "</COMP></MODEL>");
    }

    /// <summary>
    /// One compensator with every key Read_Comp reads: z0 1 kHz, z1 2 kHz, z2 3 kHz, p1 20 kHz, p2 40 kHz.
    /// </summary>
    public static string Comp(int tuning, double gain) =>
        "TUNING=" + tuning + " A0=1 A1=0.5 A2=0.25 A3=0.125 B0=2 B1=3 B2=4 B3=5 z0=1000 Qz0=0.5 z1=2000 z2=3000 p0=0 p1=20000 Qp1=0.7 p2=40000 gain="
        + gain + " Kp=0.5 Ti=0.0002 Td=0 DCL_Kp=1 DCL_Ki=0.01";

    static string Write(string extension, string text)
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
        File.WriteAllText(path, text);
        return path;
    }

    public static Complex At(Response response, double freq)
    {
        var result = new Complex[1];
        // One frequency in, one result out, so the delegate fills only index 0.
        response(1, new[] { freq }, result);
        return result[0];
    }

    static string JsonPairs(string values) => string.Join(", ", Pairs(values).Select(p => "\"" + p[0] + "\": \"" + p[1] + "\""));

    static string XmlNodes(string values) => string.Concat(Pairs(values).Select(p => "<" + p[0] + ">" + p[1] + "</" + p[0] + ">"));

    /// <summary>
    /// Splits on spaces and line breaks, dropping empty entries; a token without '=' gives a
    /// one-element array, so p[1] above would throw.
    /// </summary>
    static string[][] Pairs(string values) =>
        values.Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=')).ToArray();
}
