/*
 * Exercises EASE.SB.Base helpers through their visible behaviour: UndoHistory is driven by a
 * test-owned state string that GetState and SetState read and write, UnitConverter is checked in
 * imperial mode, and the text and pixel helpers are checked against fixed inputs.
 * UnitConverter.UseMetric is static, so its test puts metric back in a finally block before other
 * tests run.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using EASE.SB.Base;
using Xunit;

public class BaseUndoHistoryTests
{
    private string state = "a";
    private readonly UndoHistory history = new UndoHistory();

    public BaseUndoHistoryTests()
    {
        history.GetState = () => new CompressedBytes(Encoding.UTF8.GetBytes(state));
        history.SetState = bytes =>
        {
            // Sets state to the first of "a", "b" and "c" for which the restored bytes' i call
            // returns true, or to null when none of them does.
            state = Array.Find(new[] { "a", "b", "c" }, s => bytes.i(new CompressedBytes(Encoding.UTF8.GetBytes(s))));
            history.TryRecord(); // ignored while the state is being restored
        };
    }

    private void Change(string value)
    {
        state = value;
        history.Record();
    }

    [Fact]
    public void UndoAndRedoRestoreRecordedStates()
    {
        // Records "a" as the starting entry; the two changes then give three entries, so two undos
        // reach the oldest one and CanUndo turns false.
        history.Record();
        Change("b");
        Change("c");
        history.Undo();
        Assert.Equal("b", state);
        history.Undo();
        Assert.Equal("a", state);
        Assert.False(history.CanUndo);
        history.Redo();
        Assert.Equal("b", state);
        // Recording after a redo adds a new entry after "b" and drops the redo branch, so CanRedo
        // is false.
        Change("c");
        Assert.False(history.CanRedo);
    }

    [Fact]
    public void UnchangedStateIsNotRecordedAndCoalescingMergesChanges()
    {
        history.Record();
        // The second Record sees the same "a" and adds nothing, leaving one entry and nothing to
        // undo.
        history.Record();
        Assert.False(history.CanUndo);
        history.CoalescingEnabled = true;
        Change("b");
        Change("c");
        // With coalescing on, "b" and "c" merge into one step, so a single undo goes straight back
        // to "a".
        history.Undo();
        Assert.Equal("a", state);
    }

    [Fact]
    public void HistoryKeepsFifteenStates()
    {
        for (int n = 0; n < 20; n++)
        {
            state = n.ToString();
            history.Record();
        }
        int undos = 0;
        // The default handler only knows "a", "b" and "c"; a no-op keeps the numbered states from
        // being looked up while undoing.
        history.SetState = bytes => { };
        while (history.CanUndo)
        {
            history.Undo();
            undos++;
        }
        // Twenty distinct states are recorded but only fifteen are kept, and fourteen undos walk
        // from the newest to the oldest kept one.
        Assert.Equal(14, undos);
    }
}

public class BaseUnitConverterTests
{
    [Fact]
    public void ImperialConversionsAgreeForFloatAndDouble()
    {
        UnitConverter.UseMetric = false;
        try
        {
            // 10 kg shows as 22.046 lb (10 × 2.20462), checked to three places for both the double
            // and the float overload.
            Assert.Equal(22.046, UnitConverter.ConvertWeightToDisplay(10.0), 3);
            Assert.Equal(22.046f, UnitConverter.ConvertWeightToDisplay(10f), 3);
            // 32.8084 ft read back gives 10 m, and 10 m shown gives 32.8084 ft.
            Assert.Equal(10.0, UnitConverter.ConvertDistanceFromDisplay(32.8084), 4);
            Assert.Equal(10f, UnitConverter.ConvertDistanceFromDisplay(32.8084f), 4);
            Assert.Equal(32.8084, UnitConverter.ConvertDistanceToDisplay(10.0), 4);
            Assert.Equal(212.0, UnitConverter.ConvertCelsiusToDisplay(100), 9);
            Assert.Equal(100.0, UnitConverter.ConvertFahrenheitFromDisplay(212), 9);
            Assert.Equal("ft", UnitConverter.DistanceUnitLabel);
        }
        finally
        {
            UnitConverter.UseMetric = true;
        }
        // Back in metric, a weight passes through unchanged.
        Assert.Equal(10f, UnitConverter.ConvertWeightToDisplay(10f));
    }
}

public class BaseGeneralUtilitiesTests
{
    [Fact]
    public void TextHelpersEscapeNormalizeAndParse()
    {
        // Every ampersand is doubled: "A&B&&" has three, giving six.
        Assert.Equal("A&&B&&&&", GeneralUtilities.EscapeAmpersands("A&B&&"));
        // The input holds a literal backslash-t and backslash-r-backslash-n; they become a real
        // tab and Environment.NewLine.
        Assert.Equal("a\tb" + Environment.NewLine + "c", GeneralUtilities.NormalizeNewlines("a\\tb\\r\\nc"));
        // A comma is accepted as the decimal separator, and unparsable text gives the default
        // passed in, here -1.
        Assert.Equal(2.5, GeneralUtilities.ParseDoubleOrDefault("2,5", -1));
        Assert.Equal(-1, GeneralUtilities.ParseDoubleOrDefault("x", -1));
        Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", GeneralUtilities.ComputeAsciiMd5("abc"));
    }

    [Fact]
    public void PixelBufferFillsAClampedSquare()
    {
        using (var bitmap = new Bitmap(6, 4, PixelFormat.Format32bppRgb))
        {
            var buffer = new PixelBuffer(bitmap);
            buffer.LockPixels(ImageLockMode.ReadWrite);
            // A radius of 1 at the corner (0,0) covers x and y from -1 to 1, clamped to 0..1, so
            // (1,1) is filled and (2,2) stays 0.
            buffer.FillRadius(0, 0, 1, 0x123456);
            // Radius 0 fills just the one pixel, here the bottom-right corner of the 6 × 4 bitmap.
            buffer.FillRadius(5, 3, 0, 0xABCDEF);
            Assert.Equal(0x123456u, buffer.GetPixel(1, 1));
            Assert.Equal(0u, buffer.GetPixel(2, 2));
            Assert.Equal(0xABCDEFu, buffer.GetPixel(5, 3));
            buffer.UnlockPixels();
        }
    }
}
