/*
 * Converts amplitude ratios to decibels with 20·log10, and power ratios with 10·log10.
 */
using System;
namespace LineArrayPlugin
{
	static class DecibelConverter
	{
		public static double AmplitudeToDb(double volume) { return 20 * Math.Log10(volume); }
		public static double PowerToDb(double power) { return 10 * Math.Log10(power); }
	}
}
