/*
 * Wraps an IAmountColor model as a line item whose Anchor is a DefaultSolver holding one Placement
 * constraint and one AxisAngle drawable, both built from the model's Color and Amount. The
 * constructor sets an empty handle list and a fixed unit segment, then fills the solver. Activate
 * refills it from the model's current values. The two events use lock-free subscription, and
 * Payload hands back the wrapped model.
 */
namespace LineArrayPlugin {
    internal class LineModel : IActivatable3, IHeaderItem, IPayloadHolder {
        private readonly IAmountColor amountColor;
        private System.Collections.Generic.ICollection<ISurface> handles;
        private Point3D start;
        private Point3D end;
        private System.Action<Phase> stateChanged;
        private System.Action opened;

        /// <summary>
        /// Anchor returns this same instance, so callers holding the Anchor see the entries that
        /// later Activate calls rewrite.
        /// </summary>
        private readonly DefaultSolver solver = new DefaultSolver();
        
        public LineModel(IAmountColor model) {
            amountColor = model;
            Handles = new System.Collections.Generic.List<ISurface>();
            Start = Point3D.Origin();
            // Start and End have private setters and are set only here, so every instance
            // describes the segment from the origin to (1, 0, 0).
            End = new Point3D(1, 0, 0);
            UpdatePlacement();
            UpdateRotation();
        }

        private void UpdatePlacement() {
            // Color.X becomes x and Color.Y becomes z, with y fixed at 0, so the 2D start point
            // lies on the horizontal plane. Each call replaces the earlier constraint.
            solver.Constraints.Clear();
            solver.Constraints.Add(new Placement(new Point3D(amountColor.Color.X, 0, amountColor.Color.Y)));
        }

        /// <summary>
        /// Rotates about the downward y axis by Amount, which the tracker supplies in radians.
        /// Clearing first keeps exactly one rotation in Drawables.
        /// </summary>
        private void UpdateRotation() {
            solver.Drawables.Clear();
            solver.Drawables.Add(new AxisAngle(new Point3D(0, -1, 0), amountColor.Amount));
        }

        public IScene Anchor {
            get {
                return solver;
            }
        }

        public System.Collections.Generic.ICollection<ISurface> Handles {
            get {
                return handles;
            }
            private set {
                handles = value;
            }
        }

        public Point3D Start {
            get {
                return start;
            }
            private set {
                start = value;
            }
        }

        public Point3D End {
            get {
                return end;
            }
            private set {
                end = value;
            }
        }

        /// <summary>
        /// Constant, so the item always reports itself as open.
        /// </summary>
        public bool IsOpen {
            get {
                return true;
            }
        }

        /// <summary>
        /// Lock-free subscribe: read the delegate, combine it with the new handler, and swap it in
        /// only if the field still holds what was read. If another thread changed the field in
        /// between, CompareExchange returns that newer value and the loop retries from it, so no
        /// concurrent subscription is lost.
        /// </summary>
        public event System.Action<Phase> StateChanged {
           add {
               var snapshot = stateChanged;
               System.Action<Phase> assumed;

               do {
                   assumed = snapshot;
                   var desired = (System.Action<Phase>) System.Delegate.Combine(assumed, value);
                   snapshot = System.Threading.Interlocked.CompareExchange(ref stateChanged, desired, assumed);
                } while (snapshot != assumed);
            }
            // Same retry loop as add. Delegate.Remove drops the last matching occurrence and
            // returns the list unchanged if the handler is absent, so removing an unknown handler
            // is harmless.
            remove {
               var snapshot = stateChanged;
               System.Action<Phase> assumed;

               do {
                   assumed = snapshot;
                   var desired = (System.Action<Phase>) System.Delegate.Remove(
                        assumed,
                        value);

                   snapshot = System.Threading.Interlocked.CompareExchange(ref stateChanged, desired, assumed);
                } while (snapshot != assumed);
            }
        }

        public IRowItem Body {
            get {
                return null;
            }
        }

        public string Text {
            get {
                return "";
            }
        }

        public string Caption {
            get {
                return "";
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap subscription pattern as StateChanged.
        /// </summary>
        public event System.Action Opened {
           add {
               var snapshot = opened;
               System.Action assumed;

               do {
                   assumed = snapshot;
                   var desired = (System.Action) System.Delegate.Combine(assumed, value);
                   snapshot = System.Threading.Interlocked.CompareExchange(ref opened, desired, assumed);
                } while (snapshot != assumed);
            }
            remove {
               var snapshot = opened;
               System.Action assumed;

               do {
                   assumed = snapshot;
                   var desired = (System.Action) System.Delegate.Remove(
                        assumed,
                        value);

                   snapshot = System.Threading.Interlocked.CompareExchange(ref opened, desired, assumed);
                } while (snapshot != assumed);
            }
        }

        /// <summary>
        /// Returns the wrapped model itself, so consumers can reach its Color and Amount through
        /// this item.
        /// </summary>
        public object Payload {
            get {
                return amountColor;
            }
        }

        /// <summary>
        /// Reads the current Color and Amount. Entries set here replace those
        /// added by the constructor and by earlier calls.
        /// </summary>
        public void Activate() {
            UpdatePlacement();
            UpdateRotation();
        }
    }
}
