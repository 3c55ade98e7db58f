/*
 * Wraps a drop-down of fixed gain steps that is bound both ways to an element's Gain. Model
 * changes reach the combo box through the model's PropertyChanged event. A user's pick is written
 * back only when it differs from the last known gain held in _oldGainValue, so a selection driven
 * by the model does not echo back to it. The box is enabled only while the model allows gain
 * setting and is active, and the owner must call Dispose to detach it from the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.Model.SoundSources.Linearray;

namespace LineArrayPlugin
{
    internal class GainSelector : IDisposable
    {
        private readonly ComboBox _comboBoxGain;
        private readonly IElementState _model;
        private double _oldGainValue;

        /// <summary>
        /// Twenty entries, listed top to bottom from +6 down to -12 in steps of one, followed by a
        /// final -60.
        /// </summary>
        private static readonly FieldArgument[] _GainValueDescriptors = new FieldArgument[] {
            new FieldArgument(6, "+6"),
            new FieldArgument(5, "+5"),
            new FieldArgument(4, "+4"),
            new FieldArgument(3, "+3"),
            new FieldArgument(2, "+2"),
            new FieldArgument(1, "+1"),
            new FieldArgument(0, "0"),
            new FieldArgument(-1, "-1"),
            new FieldArgument(-2, "-2"),
            new FieldArgument(-3, "-3"),
            new FieldArgument(-4, "-4"),
            new FieldArgument(-5, "-5"),
            new FieldArgument(-6, "-6"),
            new FieldArgument(-7, "-7"),
            new FieldArgument(-8, "-8"),
            new FieldArgument(-9, "-9"),
            new FieldArgument(-10, "-10"),
            new FieldArgument(-11, "-11"),
            new FieldArgument(-12, "-12"),
            new FieldArgument(-60, "-60")
        };

        /// <summary>
        /// The first selection is made before SelectedIndexChanged is hooked up, so building the
        /// control never writes a gain back to the model. That call also walks every
        /// ElementProperty, which sets _oldGainValue.
        /// </summary>
        public GainSelector(IElementState model)
        {
            _comboBoxGain = new ComboBox();
            _comboBoxGain.Size = new System.Drawing.Size(44, 21);
            _comboBoxGain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _comboBoxGain.Items.AddRange(_GainValueDescriptors);

            _model = model;

            OnPropertyChanged();

            _comboBoxGain.SelectedIndexChanged += OnGainSelectionChanged;
            _model.PropertyChanged += UpdateHasGain;
        }

        public ComboBox GainComboBox
        {
            get { return _comboBoxGain; }
        }

        public void Dispose()
        {
            // Detaching from the model's event means the model no longer holds a reference to this
            // selector; the combo box returned by GainComboBox is disposed along with it.
            _model.PropertyChanged -= UpdateHasGain;
            _comboBoxGain.Dispose();
        }

        private void OnPropertyChanged()
        {
            _comboBoxGain.SelectedIndex = FieldArgument.IndexOf(_model.Gain, _GainValueDescriptors);

            UpdateGainSettable();
            UpdateHasGain();
        }

        private void UpdateHasGain()
        {
            // Treats every ElementProperty value as changed, so an enum member with no case below
            // throws here, even during construction.
            foreach (var changedProperty in (Enum.GetValues(typeof(ElementProperty))).Cast<ElementProperty>())
            {
                UpdateHasGain(changedProperty);
            }
        }

        private void UpdateHasGain(ElementProperty changedProperty)
        {
            switch (changedProperty)
            {

                case ElementProperty.Gain:
                    // _oldGainValue is updated before the selection changes so that the
                    // SelectedIndexChanged this raises sees no difference and does not write the
                    // same gain back.
                    _oldGainValue = _model.Gain;
                    _comboBoxGain.SelectedIndex = FieldArgument.IndexOf(_model.Gain, _GainValueDescriptors);
                    break;

                case ElementProperty.HasGain:
                case ElementProperty.IsGainSetable:
                    UpdateGainSettable();
                    break;

                case ElementProperty.BoxTypeLabel:
                case ElementProperty.InputConfig:
                    break;

                default:
                    throw new Exception("Unknown property changed: " + changedProperty.ToString());
            }
        }

        private void UpdateGainSettable()
        {
            // The box stays disabled unless both flags are true, so a model that is inactive but
            // settable still shows a locked box.
            _comboBoxGain.Enabled = _model.CanSetGain && _model.IsActive;
        }

        private void OnGainSelectionChanged(object sender, EventArgs e)
        {
            double gain = ((FieldArgument)_comboBoxGain.SelectedItem).Value;
            // Comparing against double.Epsilon works as an exact inequality test. For example,
            // picking -3 while -3 is the last known gain writes nothing.
            if (Math.Abs(gain - _oldGainValue) >= double.Epsilon)
            {
                _oldGainValue = gain;
                _model.Gain = gain;
            }
        }
    }
}
