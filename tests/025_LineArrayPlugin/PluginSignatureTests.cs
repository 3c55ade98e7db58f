/*
 * Tests the plugin signature check. The plugin bytes are hashed, the hash is combined with two
 * fields of the plugin's decoded definition, and the result is verified against a base64 signature
 * using the program's key. Random signatures are refused, a string that is not base64 throws, and
 * changing either the definition or the plugin bytes changes the data that gets signed.
 */
using System;
using System.Text;
using LineArrayPlugin;
using Xunit;

public class PluginSignatureTests
{
    private static readonly byte[] PluginBytes = Encoding.ASCII.GetBytes("MZ a plugin assembly");

    /// <summary>
    /// Builds a definition from key = value lines; the name goes into both the name and box
    /// entries, so each test name yields a different definition.
    /// </summary>
    private static AcousticModel Definition(string name)
    {
        return AcousticModel.Decode(Encoding.UTF8.GetBytes("name = " + name + "\nmanufacturer = Acme\nkind = line\nbox = " + name + ", 131\nlogo = iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==\n"));
    }

    // The check as SignedPluginLoader.GetSelections joins it: the plugin's hash, bound to the
    // definition it ships with, verified against the program's key.
    private static bool IsSigned(byte[] plugin, AcousticModel definition, string signature)
    {
        byte[] hash = new s4sig.DefaultHashFunction().b(plugin);
        byte[] data = new s4sig.DefaultHashDataAggregator().a(hash, definition.phhl, definition.phhk);
        return new __nbc07fdc0d074166add6118ab().__n3750e03a0135a49769112a84(data, signature, new AuditLogger(SignedPluginLoader.encodedSigningKey));
    }

    [Fact]
    public void ASignatureThatDoesNotMatchIsRefused()
    {
        byte[] forged = new byte[96];
        // The fixed seed gives the same 96 bytes on every run, so a failure can be reproduced.
        new Random(7).NextBytes(forged);
        Assert.False(IsSigned(PluginBytes, Definition("X12"), Convert.ToBase64String(forged)));
        Assert.False(IsSigned(PluginBytes, Definition("X12"), Convert.ToBase64String(new byte[96])));
    }

    [Fact]
    public void ASignatureThatIsNoBase64IsRefusedAsUnsigned()
    {
        // SignedPluginLoader catches the ArgumentException and keeps the plugin unsigned.
        Assert.Throws<ArgumentException>(() => IsSigned(PluginBytes, Definition("X12"), "not base64!"));
    }

    [Fact]
    public void TheSignedDataBindsThePluginToItsDefinition()
    {
        byte[] hash = new s4sig.DefaultHashFunction().b(PluginBytes);
        s4sig.HashDataAggregator aggregator = new s4sig.DefaultHashDataAggregator();
        // The same hash, manufacturer and definition fields must give the same data, so each
        // assertion below changes exactly one input.
        byte[] data = aggregator.a(hash, "Acme", Definition("X12").phhk);
        Assert.NotEqual(data, aggregator.a(hash, "Acme", Definition("X15").phhk));
        // Moving a character from one field into the other must still change the data, so the
        // aggregation has to keep the boundary between the fields.
        Assert.NotEqual(data, aggregator.a(hash, "Acm", Definition("eX12").phhk));
        Assert.NotEqual(data, aggregator.a(new s4sig.DefaultHashFunction().b(Encoding.ASCII.GetBytes("MZ another")), "Acme", Definition("X12").phhk));
    }
}
