// A sound source's or line-array element's output element (IMeshBuilder.GetSourceElement) is the
// filter bank of its output: the entry builders and factories take it as 003's FilterBank.
global using OutputElement = FilterBank;
