using System.Collections.Generic;

namespace LineArrayPlugin
{
    using ComplexSpectrum = SoundPath;

	/// <summary>
	/// Sink that writes the overall levels of two spectra to a sound pressure output.
	/// </summary>
	internal class SoundPressureSink : CalculationBase
	{
		private readonly ChannelInfo2 minimum;
		private readonly ChannelInfo2 maximum;
		private readonly ISoundPressureOutput component;
		private ObservedDataObject slope;

		/// <summary>
		/// Initializes a new instance of the <see cref="SoundPressureSink" /> class.
		/// </summary>
		/// <param name="slope">The slope.</param>
		/// <param name="minimum">The minimum.</param>
		/// <param name="maximum">The maximum.</param>
		/// <param name="component">The component.</param>
		public SoundPressureSink(ObservedDataObject slope, ChannelInfo2 minimum, ChannelInfo2 maximum, ISoundPressureOutput component) : base((IChangeNotifier)component)
		{
			this.slope = slope;
			this.maximum = maximum;
			this.minimum = minimum;
			this.component = component;
			// slope, maximum and minimum are each registered as sources through bqwx before the
			// final bqwx call.
			bqwx((IChangeNotifier)this.slope);
			bqwx((IChangeNotifier)this.maximum);
			bqwx((IChangeNotifier)this.minimum);
			bqwx();
		}

		/// <summary>
		/// Terminates the calculation.
		/// </summary>
		protected override void Terminate()
		{
		}

		/// <summary>
		/// Updates the sinks if enough data is available.
		/// </summary>
		/// <param name="syncedSourcesList">The list of synced source input points.</param>
		protected override void UpdateSink(System.Collections.Generic.IList<IChangeNotifier> syncedSourcesList)
		{
			// xerg is always paired with xerj on success or with xeri on any exception.
			component.xerg();

			try
			{
				// Only the first spectrum of each channel is used; an empty channel throws here
				// and leads to xeri.
				component.ygyf = CalculateOverallLevel(minimum.qbiq[0]);
				component.ygyg = CalculateOverallLevel(maximum.qbiq[0]);
				component.xerj();
			}
			catch
			{
				// Every exception is absorbed here, so a failed calculation never propagates out
				// of UpdateSink.
				component.xeri();
			}
		}

		/// <summary>
		/// Calculates the overall level of a spectrum.
		/// </summary>
		/// <param name="source">The source spectrum.</param>
		/// <returns>
		/// The overall level.
		/// </returns>
		private static double CalculateOverallLevel(ComplexSpectrum source)
		{
			LevelSpectrum spectrum = (LevelSpectrum)source;
			// One value per entry of qmqp, taken from the kypu of the matching spectrum index.
			double[] values = new double[((IReadOnlyCollection<double>)spectrum.qmqp).Count];

			for (int index = 0; index < values.Length; index++)
			{
				values[index] = spectrum[index].kypu;
			}

			BandSet bands = BandConverter.ToBands((object)spectrum.qmqp as SpectrumData);
			IPathPair convolver = new IPathPair(bands);
			((IConvolutionOperator)convolver).xehz(bands, values);
			// The overall level is the gyxm result after the values have been passed through xehz
			// over the bands.
			return ((lark)convolver).gyxm();
		}
	}
}
