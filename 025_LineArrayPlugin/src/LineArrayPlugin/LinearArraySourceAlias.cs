// The line-array source the callers name LinearArraySource (the payload SoundArray adds at an
// index, the sub-array a filter accessor or line-array model works on) is LinearArray.
global using LinearArraySource = LineArrayPlugin.LinearArray;
