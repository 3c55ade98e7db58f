/*
 * Sets which FIR tap counts are allowed at one sample rate, either as a sorted list of counts or
 * as an inclusive min–max range. It also carries a latency limit in seconds and a phase limit in
 * radians. The constructors choose the kind: a range with equal ends and the single-count
 * constructor both become a one-item list through SetSingleTapCount. IsTapCountAllowed and
 * GetLargestTapCount switch on that kind. Load and Save store only the fields that belong to the
 * active kind. Register hands Create to DataSerializers so Load can fill an empty instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LoadSave;
using LoadSave.Interface;
using IReferenceHousekeeping = SaveContext;
using IReferenceProvider = LoadContext;
using IStorage = IPropertyStore;
using BRASATRA.VirtualDSP.Schema;

namespace BRASATRA.VirtualDSP.Schema;

public class FirLimit : ISerializableData, IFromSerialized, SerializableStreamed
{
    int upperTapCount;
    double phaseDerivationLimit;

    int lowerTapCount;
    nssz limitSampleRate;
    FIRLimitType limitType;
    double latencyLimit;
    /// <summary>
    /// Set only for the List kind; a Range limit leaves it null.
    /// </summary>
    SortedSet<int> allowedTapCounts;

    const string sampleRateKey = "SampleRate";
    const string minimumTapsKey = "MinimumTaps";
    const string maximumTapsKey = "MaximumTaps";
    const string validTapCountListKey = "ValidTapCountList";
    const string limitTypeKey = "LimitType";
    const string maximumLatencyKey = "MaximumLatency";
    const string maximumPhaseDerivationKey = "MaximumPhaseDerivation";

    const string typeIdentifier = "BRASATRA.VirtualDSP.Schema.FIRLimit";
    static readonly Version typeVersion = new Version(1, 0);
    readonly UUId id = UUId.New();

    public FirLimit(nssz sampleRate, int minTaps, int maxTaps, double maxLatencyInSeconds, double maxAccumulatedPhaseDerivationInRadians)
    {
        latencyLimit = maxLatencyInSeconds;
        phaseDerivationLimit = maxAccumulatedPhaseDerivationInRadians;

        // Equal bounds are accepted. For example, minTaps 64 with maxTaps 64 becomes a List
        // holding just 64, while 64 with 32 throws.
        if (minTaps > maxTaps)
            throw new Exception("Cannot create FIR limit with minTaps > maxTaps");

        if (minTaps == maxTaps)
        {
            SetSingleTapCount(sampleRate, minTaps);
            return;
        }

        limitType = FIRLimitType.Range;
        limitSampleRate = sampleRate;
        lowerTapCount = minTaps;
        upperTapCount = maxTaps;
    }

    /// <summary>
    /// A SortedSet drops duplicates and sorts the rest, so the input 256, 64, 64 is stored as 64,
    /// 256.
    /// </summary>
    public FirLimit(nssz sampleRate, IEnumerable<int> validTapCounts)
    {
        limitType = FIRLimitType.List;
        limitSampleRate = sampleRate;
        allowedTapCounts = new SortedSet<int>(validTapCounts);
    }

    public FirLimit(nssz sampleRate, int tapCount)
    {
        SetSingleTapCount(sampleRate, tapCount);
    }

    FirLimit() {}

    public double MaxLatencyInSeconds
    {
        get { return latencyLimit; }
        set { latencyLimit = value; }
    }

    public double MaxAccumulatedPhaseDerivationInRadians
    {
        get { return phaseDerivationLimit; }
        set { phaseDerivationLimit = value; }
    }

    public nssz SampleRate => limitSampleRate;

    /// <summary>
    /// Meaningful only for Range; List limits report 0 here and in MaximumTaps because those fields
    /// are never set.
    /// </summary>
    public int LowerBound => lowerTapCount;

    public int MaximumTaps => upperTapCount;

    public IEnumerable<int> ValidTapCounts => allowedTapCounts;

    public int GetLargestTapCount()
    {
        switch (limitType)
        {
            case (FIRLimitType.List):
            {
                // The set is sorted ascending, so Last returns the largest count; for example, 64,
                // 128, 256 gives 256.
                return allowedTapCounts.Last();
            }
            case (FIRLimitType.Range):
            {
                return upperTapCount;
            }
        }

        // Reached only when limitType is neither List nor Range, which Load can produce from an
        // unknown stored int.
        throw new Exception("Unknown limit type: " + limitType);
    }

    /// <summary>The name 025 calls GetLargestTapCount by.</summary>
    public int GetTapCount() => GetLargestTapCount();

    void SetSingleTapCount(nssz sampleRate, int tapCount)
    {
        limitType = FIRLimitType.List;
        limitSampleRate = sampleRate;
        allowedTapCounts = new SortedSet<int> { tapCount };
    }

    public bool IsTapCountAllowed(int tapCount)
    {
        switch (limitType)
        {
            case (FIRLimitType.List):
            {
                return allowedTapCounts.Contains(tapCount);
            }
            case (FIRLimitType.Range):
            {
                // The range is inclusive: with 32 to 128, both 32 and 128 pass and 129 fails.
                return tapCount >= lowerTapCount && tapCount <= upperTapCount;
            }
        }

        throw new Exception("Unknown limit type: " + limitType);
    }

    internal static void Register()
    {
        DataSerializers.TryRegister(typeIdentifier, typeVersion, Create);
    }

    static ISerializableData Create()
    {
        return new FirLimit();
    }

    public UUId Id => id;

    public void Load(IStorage data, UUId uuid, IReferenceProvider referenceProvider)
    {
        data.Read(uuid + sampleRateKey, ref limitSampleRate, new nssz(0d));
        data.Read(uuid + maximumLatencyKey, out latencyLimit, 0d);
        data.Read(uuid + maximumPhaseDerivationKey, out phaseDerivationLimit, 0d);

        var type = 0;
        data.Read(uuid + limitTypeKey, out type, 0);
        // The kind is read before the kind-specific keys because it decides which of those keys
        // exist.
        limitType = (FIRLimitType)type;

        if(limitType == FIRLimitType.List)
        {
            allowedTapCounts = new SortedSet<int>();
            data.Read(uuid + validTapCountListKey, allowedTapCounts, new SortedSet<int>());
            // An empty or missing list is rejected, so a loaded List limit always has a largest
            // count.
            if(allowedTapCounts.Count == 0)
                throw new Exception("Failed to load FIRLimit (List)");
        }
        else if (limitType == FIRLimitType.Range)
        {
            data.Read(uuid + minimumTapsKey, out lowerTapCount, -1);
            data.Read(uuid + maximumTapsKey, out upperTapCount, -1);
            // The -1 defaults make missing bounds fail here, and so do reversed bounds such as 128
            // to 32.
            if(lowerTapCount < 0 || upperTapCount < 0 || upperTapCount < lowerTapCount)
                throw new Exception("Failed to load FIRLimit (Range)");
        }
    }

    public void Save(IStorage data, UUId uuid, IReferenceHousekeeping referenceHousekeeping)
    {
        data.Write(uuid + sampleRateKey, limitSampleRate);
        data.Write(uuid + limitTypeKey, (int)limitType);
        data.Write(uuid + maximumLatencyKey, latencyLimit);
        data.Write(uuid + maximumPhaseDerivationKey, phaseDerivationLimit);

        // Writes only the active kind's data, which matches what Load reads back.
        if(limitType == FIRLimitType.List)
            data.Write(uuid + validTapCountListKey, allowedTapCounts);
        else if (limitType == FIRLimitType.Range)
        {
            data.Write(uuid + minimumTapsKey, lowerTapCount);
            data.Write(uuid + maximumTapsKey, upperTapCount);
        }
    }

    public string TypeId => typeIdentifier;
    public Version TypeVersion => typeVersion;
}
