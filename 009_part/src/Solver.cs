/*
 * Finds the lowest Metric reachable from an input signal by walking the processor graph
 * downstream. At each processor it asks TryComputeLimit about every incoming input and keeps the
 * smallest successful value. It then runs ProcessSignals to produce output signals and recurses
 * into every processor connected to those outputs. The result is the minimum across the whole
 * traversal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class Solver
{
  public static Metric Solve(IProcessor processor, Input input, ComplexSignal inputSignal)
  {
    var res = Solve(processor, new List<Input>() { input }, new List<ComplexSignal>() { inputSignal });
    return res;
  }

  private static Metric Solve(IProcessor processor, IList<Input> input, IList<ComplexSignal> inputSignal)
  {
    Dictionary<Input, ComplexSignal> links;
    var res = Solve(processor, input, inputSignal, out links);
    IEnumerable<Output> outputs = processor.Outputs;
    if (!outputs.Any())
    {
      return res;
    }

    var next = new Dictionary<IProcessor, List<PendingInput>>();
    var index = 0;
    foreach (var o in outputs)
    {
      if (o.Connection != null)
      {
        if (next.ContainsKey(o.Connection.Target))
        {
          // Outputs are numbered by position, so a target fed from outputs 0 and 2 collects
          // [(a,0),(c,2)] and later receives outputSignals[0] and outputSignals[2].
          next[o.Connection.Target].Add(new PendingInput(o.Connection.Input, index));
        }
        else
        {
          next[o.Connection.Target] = new List<PendingInput>() { new PendingInput(o.Connection.Input, index) };
        }
      }

      index++;
    }

    // Any input without a given signal receives an empty signal at the first input's sample rate,
    // so inputSignal must contain at least one entry.
    var defaultValue = new ComplexSignal(inputSignal[0].SampleRate);
    if (next.Count <= 0)
    {
      return res;
    }

    var outputSignals = new List<ComplexSignal>(from i in Enumerable.Range(0, processor.Outputs.Count())
                                                 select new ComplexSignal(inputSignal[0].SampleRate));
    var inputSignals = processor.Inputs.Select(x =>
    {
      ComplexSignal s;
      return links.TryGetValue(x, out s) ? s : defaultValue;
    }).ToList();
    processor.ProcessSignals(inputSignals, outputSignals);

    foreach (var pair in next)
    {
      var innerInputs = new List<Input>(from PendingInput p in pair.Value select p.Input);
      var innerSignals = new List<ComplexSignal>(from PendingInput p in pair.Value select outputSignals[p.Index]);
      var sub = Solve(pair.Key, innerInputs, innerSignals);
      // Smaller is better: a downstream minimum replaces the current one only when it is strictly
      // lower.
      if (sub.Value < res.Value)
      {
        res = sub;
      }
    }

    return res;
  }

  private static Metric Solve(IProcessor processor, IList<Input> input, IList<ComplexSignal> inputSignal, out Dictionary<Input, ComplexSignal> links)
  {
    // The result starts at double.MaxValue and stays there if no input returns ok; links still
    // records every given input, even when its limit fails.
    var res = new Metric(double.MaxValue);
    links = new Dictionary<Input, ComplexSignal>();
    for (var i = 0; i < input.Count; i++)
    {
      links[input[i]] = inputSignal[i];
      bool ok;
      var tmp = processor.TryComputeLimit(input[i], inputSignal[i], out ok);
      if (ok && tmp.Value < res.Value)
      {
        res = tmp;
      }
    }

    return res;
  }

  private class PendingInput
  {
    public Input Input { get; }

    public int Index { get; }

    public PendingInput(Input input, int index)
    {
      Input = input;
      Index = index;
    }
  }
}
