// A sound source's input and output channel buffers (bounds and range) are the convolution
// chain's channel buffers; the source classes name them IVector.
global using IVector = ChannelInfo2;
