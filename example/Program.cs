using System;
using System.Globalization;
using Alrinor.Scanning.Mathematics;

// Turns a point with a 3x3 matrix and prints the result and its polar coordinates.
if (args.Length != 2)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- \"[[a,b,c][d,e,f][g,h,i]]\" \"[x,y,z]\"");
    return 1;
}

var point = Matrix.Parse(args[0]) * Vector.Parse(args[1]);
Console.WriteLine(point);

var polar = AngleFunctions.Cartesian2Polar(point[1], point[2], point[3]);
Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
    "azimuth {0:F6} rad, elevation {1:F6} rad, range {2:F6}", polar.Item1, polar.Item2, polar.Item3));
return 0;
