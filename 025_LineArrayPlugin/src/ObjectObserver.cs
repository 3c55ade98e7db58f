/*
 * Supplies observers for arbitrary objects. ValueType is typeof(object), and Create returns a
 * DelegateNameObserver whose label delegate is the given instance's ToString, with
 * EmptyActions.DoNothing used for attaching and detaching; a null instance throws
 * ArgumentNullException.
 */
using S4.GUI.Interfaces;
using System;
using BRASATRA.Focus.GUI.Interfaces;

namespace LineArrayPlugin
{
    internal class ObjectObserver : IHandleFactory2
    {
        public ObjectObserver()
        {
            ValueType = typeof(object);
        }

        private System.Type valueType;
        public System.Type ValueType
        {
            get { return valueType; }
            private set { valueType = value; }
        }


        public INotice Create(object anInstance)
        {
            if (anInstance == null)
            {
                throw new System.ArgumentNullException("anInstance");
            }

            return new DelegateNameObserver(anInstance.ToString, EmptyActions.DoNothing, EmptyActions.DoNothing);
        }
    }
}
