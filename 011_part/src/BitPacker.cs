/*
 * Packs arrays of 16-bit signed values into a shorter bit stream and unpacks them again,
 * optionally storing differences between neighbouring values instead of the values themselves.
 * PackBlocks splits the input into blocks of widthOfBlock values and finds the smallest
 * two's-complement width that fits every value in the block. It writes that width minus one as a
 * 4-bit header, then each value's low bits, least significant bit first, into a continuous stream
 * of shorts. The unpack methods walk the same stream, rebuild each value and sign-extend it, so
 * they need the same datalen and widthOfBlock that were used to pack. The delta wrappers apply
 * deltaCompress before packing and deltaDecompress after unpacking.
 */
using System;
using System.Diagnostics;

public class BitPacker
{
	private BitPacker()
	{
	}

	#region BitOps

	/// <summary>
	/// Stream bit offsets are split into a word index, offset / 16, and a bit within that word,
	/// offset % 16.
	/// </summary>
	private const int BitCount = 16;  /* bits in reduced number */

	/// <summary>
	/// powers[i] is the mask for bit i. Casting powers[15] to short gives the sign bit, -32768.
	/// </summary>
	private static int[] powers = {(int)Math.Pow(2,0),(int)Math.Pow(2,1),(int)Math.Pow(2,2),(int)Math.Pow(2,3),(int)Math.Pow(2,4),
		(int)Math.Pow(2,5),(int)Math.Pow(2,6),(int)Math.Pow(2,7),(int)Math.Pow(2,8),(int)Math.Pow(2,9),(int)Math.Pow(2,10),
		(int)Math.Pow(2,11),(int)Math.Pow(2,12),(int)Math.Pow(2,13),(int)Math.Pow(2,14),(int)Math.Pow(2,15),(int)Math.Pow(2,16),
		(int)Math.Pow(2,17),(int)Math.Pow(2,18),(int)Math.Pow(2,19),(int)Math.Pow(2,20),(int)Math.Pow(2,21),(int)Math.Pow(2,22),
		(int)Math.Pow(2,23),(int)Math.Pow(2,24),(int)Math.Pow(2,25),(int)Math.Pow(2,26),(int)Math.Pow(2,27),(int)Math.Pow(2,28),
		(int)Math.Pow(2,29),(int)Math.Pow(2,30),(int)Math.Pow(2,31)};

	/// <summary>
	/// Entry 16-n equals -(2^n), a mask with bits n..15 set, used to sign-extend an n-bit field.
	/// For example, n=4 reads entry 12, which is -16 (0xFFF0). Callers only index it when n &lt;
	/// 16, so entry 0 is never read by them.
	/// </summary>
	private static short[] powersNeg = {
		0,
		(short)(-Math.Pow(2,15)),(short)(-Math.Pow(2,14)),(short)(-Math.Pow(2,13)),(short)(-Math.Pow(2,12)),(short)(-Math.Pow(2,11)),(short)(-Math.Pow(2,10)),
		(short)(-Math.Pow(2,9)),(short)(-Math.Pow(2,8)),(short)(-Math.Pow(2,7)),(short)(-Math.Pow(2,6)),(short)(-Math.Pow(2,5)),(short)(-Math.Pow(2,4)),
		(short)(-Math.Pow(2,3)),(short)(-Math.Pow(2,2)),(short)(-Math.Pow(2,1)),(short)(-Math.Pow(2,0))
	};

	private static double natLn = Math.Log(2);

	/// <summary>
	/// Returns -1 rather than 1 for a set bit. Callers only compare the result with 0 or pass it to
	/// SetOrClearBit, where any nonzero value sets the bit.
	/// </summary>
	public static int TestBit(short src, int pos)    { 
		return (src & powers[pos]) != 0 ? -1 : 0;
	}

	/// <summary>
	/// Returns the smallest two's-complement width, including the sign bit, that can hold src, with
	/// a minimum of 2. For example, 5 gives floor(log2 5)+2 = 4 (0101), -5 gives floor(log2 4)+2 =
	/// 4 (1011), and -32768 gives 16.
	/// </summary>
	public static int BitLength(short src) { 
		if(src==0) {
			return 2;
		}
		else if(src == -1) { 
			return 2;
		}
		else if(src > 0) { 
			return (int)Math.Floor(Math.Log((double)src)/natLn)+2;
		}
		else {
			// Widening to int before Math.Abs matters because Math.Abs(short.MinValue) throws an
			// OverflowException.
			return (int)Math.Floor(Math.Log(Math.Abs((int)src)-1)/natLn)+2;
		}
	}

	public static int SetOrClearBit(ref short output, int pos, int bit)
	{
		// OR followed by XOR clears the bit whatever its previous state was.
		if(bit == 0)
		{
			output |= (short)powers[pos];
			output ^= (short)powers[pos];
		}
		else
		{
			output |= (short)powers[pos];
		}
		return 0;  
	}

	/// <summary>
	/// numBits receives the width from BitLength. firstBit receives src with bit numBits-1 forced
	/// to equal the sign bit (bit 15), so the top bit of the stored field carries the sign. All 16
	/// bits are kept, because WriteBits later takes only the low bits.
	/// </summary>
	public static int ComputeBlockWidth(short src, ref int numBits, ref int firstBit) {
		short first = src;
		numBits = BitLength(src);
		if(numBits < BitCount)
			SetOrClearBit(ref first,numBits-1,TestBit(first,BitCount-1));
		firstBit = first;
		return 0;
	}

	/// <summary>
	/// Sign-extends an unsigned numBits-wide field. For example, src=11 (1011) with numBits=4 has
	/// bit 3 set, so OR with 0xFFF0 gives -5. If bit 3 were clear, bits 4..15 would be cleared
	/// instead. A width of 16 is copied unchanged.
	/// </summary>
	public static int FillBitsAbove(short src, int numBits, ref short dest) { 
		dest = src;
		if(numBits < BitCount)
		{				
			if(TestBit(src,numBits-1) == 0)
				dest = (short)((dest | powersNeg[BitCount-numBits]) ^ powersNeg[BitCount-numBits]);
			else
				dest = (short)(dest | powersNeg[BitCount-numBits]);
		}
		return 0;
	}

	/// <summary>
	/// Writes the low numBits bits of src starting at stream bit offset. Bits past bit 15 spill
	/// into the next word, so a field of up to 16 bits touches at most two words. For example,
	/// offset 30 with numBits 4 puts bits 0-1 into dest[1] bits 14-15 and bits 2-3 into dest[2]
	/// bits 0-1.
	/// </summary>
	public static int WriteBits(ref short[] dest, short src, int numBits, int offset) {
		int dindex;
		int count;
		int boffset;

		boffset = offset % BitCount;
		dindex = (offset - boffset) / BitCount;

		for(count = 0; count < numBits; count++) {			
			if(boffset + count > 15) {
				SetOrClearBit(ref dest[dindex+1], (boffset+count)-BitCount, TestBit(src,count));
				continue;
			}
			else {
				SetOrClearBit(ref dest[dindex], (boffset+count), TestBit(src,count));
			}
		}
		return 0;
	}

	/// <summary>
	/// Reverses WriteBits and leaves the field in dest's low bits without sign extension. Callers
	/// apply FillBitsAbove afterwards.
	/// </summary>
	public static int ReadBits(ref short[] src, ref short dest, int numBits, int offset) {
		int dindex;
		int count;
		int boffset;
		boffset = offset % BitCount;
		dindex = (int)((offset - boffset) / BitCount);
		dest = 0;

		for(count = 0; count < numBits; count++) { 
			if(boffset + count > 15) {
				if(TestBit(src[dindex+1], (boffset+count) % 16) != 0)
					dest |= (short)powers[count];
				continue;
			}
			else {
				if(TestBit(src[dindex], boffset+count) != 0)
					dest |= (short)powers[count];
			}
		}
		return 0;
	}

	/// <summary>
	/// Reads the two lowest bits of the first word. The result is not checked.
	/// </summary>
	public static void RunSmokeTest()
	{
		short dest = 0;
		short[] space = new short[] { -2233, 0 };
		ReadBits(ref space,ref dest, 2, 0);
	}

	#endregion

	#region Compression-Algorithms


	/// <summary>
	/// The output holds, for each block, a 4-bit header (width-1) followed by each value in width
	/// bits. For example, {3, -1, 5} with a block of 8 has widths 3, 2 and 4, so the header is 3
	/// and the block uses 4+3*4 = 16 bits, which is one short. widthOfBlock must be positive; with
	/// zero, blockCount never advances.
	/// </summary>
	public static void PackBlocks(short[] src, int widthOfBlock, out short[] dest)
	{
		int updateData = 0;
		int endPos;
		int count;
		int bval;
		int offset = 0;
		int[] space = new int[widthOfBlock];
		int datalen = src.Length;
		int numBlo = datalen;
		// Reserves 32 bits per value. The worst case is 16 bits per value plus 4 header bits per
		// block, which is at most 20 bits per value.
		int spaceNeeded = 2*numBlo;
		short[] compData = new short[spaceNeeded];
		short width;
		short val;
		int uDiv;

		for(int blockCount = 0; blockCount < src.Length;)
		{
			// endPos is the last index within the current block, shortened for the final block.
			// For example, 10 values with blocks of 8 give endPos=1 at blockCount 8, so that block
			// holds two values.
			endPos = (blockCount+widthOfBlock-1 > src.Length-1) ? src.Length-1-blockCount : widthOfBlock-1;
			width = 0;
			for(count = 0; count <= endPos; count++)
			{
				ComputeBlockWidth(src[blockCount+count],ref updateData,ref space[count]);
				if(updateData > width)
					width = (short)updateData;
			}
			// Widths run from 2 to 16, so the stored width-1 runs from 1 to 15 and fits in 4 bits.
			width -= (short)1;
			WriteBits(ref compData,width,4,offset);
			offset += 4;
			for(count = 0; count <= endPos; count++)
			{
				bval = space[count];
				val = (short)bval;
				WriteBits(ref compData,val,width+1,offset);
				offset += width+1;
			}
			blockCount += widthOfBlock;
		}
		// Trims the scratch buffer to the words actually used. Empty input gives an empty result.
		uDiv = (int)Math.Ceiling(offset/(double)BitCount);
		dest = new short[uDiv];
		for(int blockCount = 0; blockCount < uDiv; blockCount++) { 
			dest[blockCount] = compData[blockCount];
		}
	}

	/// <summary>
	/// The block count and the length of the last block are not stored in the stream. They come
	/// only from datalen and widthOfBlock, which must match the values used when packing.
	/// </summary>
	public static void UnpackBlocks(short[] src, int datalen, int widthOfBlock, out short[] dest) {
		short toRead = 0;
		short newVal = 0;
		int spotInStream = 0;
		int toReadN;

		dest = new short[datalen];
		for(int blockCount = 0; blockCount < datalen;)
		{
			int num = (blockCount+widthOfBlock-1 > datalen-1) ? datalen-1-blockCount : widthOfBlock-1;
			toRead = 0;
			ReadBits(ref src, ref toRead, 4,spotInStream);
			toReadN = toRead + 1;
			spotInStream += 4;
			for(int k = 0; k <= num; k++)
			{
				newVal = 0;
				ReadBits(ref src,ref newVal,toReadN,spotInStream);
				spotInStream += toReadN;
				// Turns the raw field back into a signed short.
				FillBitsAbove(newVal,toReadN, ref dest[blockCount+k]);
			}
			blockCount += widthOfBlock;
		}
	}

	/// <summary>
	/// Produces the same result as UnpackBlocks, but inlines ReadBits and FillBitsAbove to avoid
	/// per-bit method calls.
	/// </summary>
	public static void UnpackBlocksFast(short[] src, int datalen, int widthOfBlock, out short[] dest) {
		short toRead = 0,newVal = 0;
		int spotInStream = 0;
		int toReadNum;
		int boffset;
		int dindex;

		dest = new short[datalen];
		for(int blockCount = 0; blockCount < datalen;) {
			int num = (blockCount+widthOfBlock-1 > datalen-1) ? datalen-1-blockCount : widthOfBlock-1;
			boffset = spotInStream % BitCount;
			dindex = (spotInStream - boffset) / BitCount;
			toRead = 0;
			for(int count = 0; count < 4; count++) {
				if(boffset + count > 15) {
					if((src[dindex+1] & powers[boffset+count-BitCount]) != 0)
						toRead |= (short)powers[count];
				}
				else if((src[dindex] & powers[boffset+count]) != 0)
					toRead |= (short)powers[count];
			}
			toReadNum = toRead + 1;
			spotInStream += 4;
			for(int k = 0; k <= num; k++) {
				boffset = spotInStream % BitCount;
				dindex = (spotInStream - boffset) / BitCount;
				newVal = 0;
				for(int count = 0; count < toReadNum; count++) {
					if(boffset + count > 15) {
						if((src[dindex+1] & powers[boffset+count-BitCount]) != 0)
							newVal |= (short)powers[count];
					}
					else if((src[dindex] & powers[boffset+count]) != 0)
						newVal |= (short)powers[count];
				}
				spotInStream += toReadNum;
				dest[blockCount+k] = newVal;
				if(toReadNum < BitCount) {
					if((newVal & powers[toReadNum-1]) == 0)
						dest[blockCount+k] = (short)((dest[blockCount+k] | powersNeg[BitCount-toReadNum]) ^ powersNeg[BitCount-toReadNum]);
					else
						dest[blockCount+k] = (short)(dest[blockCount+k] | powersNeg[BitCount-toReadNum]);
				}
			}
			blockCount += widthOfBlock;
		}
	}

	/// <summary>
	/// Reads a byte stream in which stream bit k sits in byte k/8 at bit k%8, which is the layout
	/// produced by splitting each packed short low byte first. A field of up to 16 bits starting at
	/// bit offset up to 7 can reach a third byte, hence dindex+2.
	/// </summary>
	public static void UnpackBytes(byte[] src, int datalen, int widthOfBlock, out short[] dest) {
		short toRead = 0,newVal = 0;
		int spotInStream = 0;
		int boffset = 0;
		int dindex = 0;
		int toReadNum;

		dest = new short[datalen];
		for(int blockCount = 0; blockCount < datalen; blockCount += widthOfBlock) {
			int num = (blockCount+widthOfBlock-1 > datalen-1) ? datalen-1-blockCount : widthOfBlock-1;
			toRead = 0;
			for(int count = 0; count < 4; count++) {
				int pos = boffset + count;
				if(pos > 15) {
					if((src[dindex+2] & powers[pos-16]) != 0)
						toRead |= (short)powers[count];
				}
				else if(pos > 7) {
					if((src[dindex+1] & powers[pos-8]) != 0)
						toRead |= (short)powers[count];
				}
				else if((src[dindex] & powers[pos]) != 0)
					toRead |= (short)powers[count];
			}
			toReadNum = toRead + 1;
			spotInStream += 4;
			// The byte position is recomputed after the header and after each value, so the next
			// read starts where this one ended.
			boffset = spotInStream % 8;
			dindex = (spotInStream - boffset) / 8;
			for(int k = 0; k <= num; k++) {
				newVal = 0;
				for(int count = 0; count < toReadNum; count++) {
					int pos = boffset + count;
					if(pos > 15) {
						if((src[dindex+2] & powers[pos-16]) != 0)
							newVal |= (short)powers[count];
					}
					else if(pos > 7) {
						if((src[dindex+1] & powers[pos-8]) != 0)
							newVal |= (short)powers[count];
					}
					else if((src[dindex] & powers[pos]) != 0)
						newVal |= (short)powers[count];
				}
				spotInStream += toReadNum;
				boffset = spotInStream % 8;
				dindex = (spotInStream - boffset) / 8;
				if(toReadNum < BitCount) {
					if((newVal & powers[toReadNum-1]) == 0)
						newVal = (short)((newVal | powersNeg[BitCount-toReadNum]) ^ powersNeg[BitCount-toReadNum]);
					else
						newVal |= powersNeg[BitCount-toReadNum];
				}
				dest[blockCount+k] = newVal;
			}
		}
	}

	/// <summary>
	/// Delta encoding is applied before block packing, so values that change slowly give small
	/// differences and narrow blocks.
	/// </summary>
	public static void PackWithOptionalDelta(short[] src, bool deltaMod, int widthOfBlock, out short[] dest) {
		short[] compData;
		if(deltaMod)
			deltaCompress(src,true,out compData);
		else
			compData = src;
		PackBlocks(compData,widthOfBlock,out dest);
	}

	/// <summary>
	/// The order is the reverse of packing: unpack first, then undo the delta encoding.
	/// </summary>
	public static void UnpackWithOptionalDelta(short[] src, int datalen, bool deltaMod, int widthOfBlock, out short[] dest) {
		short[] compData;
		UnpackBlocksFast(src,datalen,widthOfBlock,out dest);
		if(deltaMod)
		{
			deltaDecompress(dest,out compData);
			dest = compData;
		}
	}

	public static void UnpackBytesWithOptionalDelta(byte[] src, int datalen, bool deltaMod, int widthOfBlock, out short[] dest) {
		short[] compData;
		UnpackBytes(src,datalen,widthOfBlock,out dest);
		if(deltaMod)
		{
			deltaDecompress(dest,out compData);
			dest = compData;
		}
	}

	/// <summary>
	/// The values are scaled by (v/n)^2, so early values are near zero and later ones approach the
	/// full short range. For example, at v = n/2 the factor is 0.25. The restored and original
	/// values are read but not compared.
	/// </summary>
	public static void BenchmarkPackRoundTrip() {
		int iterations = 5000000;
		short[] test = new short[iterations];
		Random r = new Random();

		for (int v = 0; v < iterations; v++)
		{
			// Gives values from -32768 to 32766.
			int val = r.Next(65535) + short.MinValue;
			test[v] = (short)((double)v/iterations*v/iterations*val);
		}
		short[] cs,ds;
		PackBlocks(test,8,out cs);
		UnpackBlocksFast(cs,iterations,8,out ds);
		for(int u = 0; u < ds.Length; u++) {
			short d = ds[u];
			short t = test[u];
		}
	}
	public static void BenchmarkByteRoundTrip() {
		int iterations = 5000000;
		short[] test = new short[iterations];
		Random r = new Random();

		for (int v = 0; v < iterations; v++)
		{
			int val = r.Next(65535) + short.MinValue;
			test[v] = (short)((double)v/iterations*v/iterations*val);
		}
		short[] cs,ds;
		PackBlocks(test,8,out cs);
		// Splits each packed short into two bytes in the order BitConverter returns them, so
		// UnpackBytes can read the stream.
		byte[] enc = new byte[2*cs.Length];
		for(int x = 0; x < cs.Length; x++)
		{
			byte[] outBytes = BitConverter.GetBytes(cs[x]);
			enc[2*x] = outBytes[0];
			enc[2*x+1] = outBytes[1];
		}
		UnpackBytes(enc,iterations,8,out ds);
		for(int u = 0; u < ds.Length; u++) {
			short d = ds[u];
			short t = test[u];
		}
	}


	/// <summary>
	/// Replaces each element from index 1 onward with its difference from the previous element,
	/// wrapped into short range. Index 0 keeps src[0] only when reversePr is true and stays 0
	/// otherwise. src[0] is read, so the input must not be empty.
	/// </summary>
	private static void deltaCompress(short[] src, bool reversePr, out short[] returnVal) {
		returnVal = new short[src.Length];
		if(reversePr)
		   returnVal[0] = src[0];

		for(int index = src.Length-1; index > 0; index--) {
			// Example: 32000 followed by -32000 gives -64000, which wraps to 1536. deltaDecompress
			// computes 1536+32000 = 33536, which wraps back to -32000.
			int toBE = src[index] - src[index-1];
			if(toBE > 32767)
				toBE = toBE - 65536;
			else if(toBE < -32768)
				toBE = toBE + 65536;
			returnVal[index] = (short)toBE;
		}
	}

	/// <summary>
	/// Rebuilds each value as a running sum, wrapping at the same 65536 boundary that deltaCompress
	/// used.
	/// </summary>
	private static void deltaDecompress(short[] src, out short[] returnVal) {
		returnVal = new short[src.Length];
		returnVal[0] = src[0];

		for(int index = 1; index < src.Length; index++) {
			int val = src[index] + returnVal[index-1];
			if(val > 32767)
				val = val - 65536;
			else if(val < -32768)
				val = val + 65536;
			returnVal[index] = (short)val;
		}
	}

	/// <summary>
	/// Runs deltaCompress then deltaDecompress on random data. The restored values are read next to
	/// the originals without being compared.
	/// </summary>
	public static void RunDeltaTest() {
		int iterations = 50000;
		short[] test = new short[iterations];
		Random r = new Random();

		for (int v = 0; v < iterations; v++)
		{
			test[v] = (short)(r.Next(65535) - short.MinValue);
		}
		short[] ds;
		bool useBothFormat = true;
		if(useBothFormat) {
			short[] eg;
			deltaCompress(test,true,out eg);
			deltaDecompress(eg,out ds);
		}
		else
		{
			short[] eg;
			deltaDecompress(test,out eg);
			deltaCompress(eg,true,out ds);
		}

		for(int u = 0; u < ds.Length; u++) {
			short d = ds[u];
			short t = test[u];
		}
	}

	/// <summary>
	/// Packs the same 241 random values twice per pass, 5320 times, with no delta encoding and
	/// blocks of 8.
	/// </summary>
	public static void RunRepeatBenchmark() {
		int repeats = 5320;
		int length = 241;
		short[] test = new short[length];
		Random r = new Random();

		for (int v = 0; v < length; v++)
		{
			test[v] = (short)(r.Next(65535) - short.MinValue);
		}
		for(int i = 0; i < repeats; i++) {
			short[] cs;
			PackWithOptionalDelta(test,false,8,out cs);
			short[] ds;
			PackWithOptionalDelta(test,false,8,out ds);
		}
	}

	/// <summary>
	/// Returns packed words divided by input words; 0.25 means four times smaller. With
	/// testValidity set, each mismatch between the original and the decoded value is written to
	/// debug output as "original - decoded". Empty input gives NaN.
	/// </summary>
	public static double MeasureCompressionRatio(short[] test, bool deltaMod, int width, bool testValidity) {
		short[] cs;
		PackWithOptionalDelta(test,deltaMod,width,out cs);
		double output = (double)cs.Length/(double)test.Length;
		if(testValidity) {
			short[] fz;
			UnpackWithOptionalDelta(cs,test.Length,deltaMod,width,out fz);
			for(int um = 0; um < fz.Length;um++) { 
				if(fz[um] != test[um])
					Debug.WriteLine(test[um] + " - " + fz[um]);
			}
		}
		return output;
	}

	#endregion
}
