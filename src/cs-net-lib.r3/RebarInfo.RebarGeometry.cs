/*
 * Bundles a rebar's polyline with its hook data. The constructor takes the diameter, bending radii
 * and shape from the geometry with hooks, and takes the hooks from whichever supported
 * reinforcement type is passed. A hook counts as absent when its end point matches the geometry
 * without hooks. The list itself holds the shape points. Later, UpdatePoints checks each end,
 * drops the bending radius of a hook bent back past 90 degrees and reports which ends did so;
 * RebarInfo then merges those hook segments. Reverse keeps the list, Shape and hook ends in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Model;
using Tekla.Structures.Geometry3d;

namespace pelnovel
{
    public partial class RebarInfo
    {
        /// <summary>
        /// Represents the rebar geometry.
        /// </summary>
        public partial class RebarGeometry : List<Point>
        {
            /// <summary>
            /// Bending radii as boxed doubles, one per interior point of Shape; readers cast each
            /// entry to double. UpdatePoints removes entries from this list.
            /// </summary>
            private ArrayList _BendingRadiuses;
            private double _Diameter;
            private RebarHookData _EndHook;
            /// <summary>
            /// Twice the common bending radius, or 0 when the radii differ or there are none.
            /// </summary>
            private double _MandrelSize;
            private string _RebarSize;
            private PolyLine _Shape;
            private RebarHookData _StartHook;

            /// <summary>
            /// Initializes a new instance of the <see cref="RebarGeometry" /> class.
            /// </summary>
            /// <param name="reinforcement">The reinforcement.</param>
            /// <param name="rebarGeometry">The rebar geometry.</param>
            /// <param name="rebarGeometryNoHooks">The rebar geometry without hooks.</param>
            public RebarGeometry(Reinforcement reinforcement, Tekla.Structures.Model.RebarGeometry rebarGeometry, Tekla.Structures.Model.RebarGeometry rebarGeometryNoHooks)
            {
                // All three inputs are required; any null throws before any state is set.
                if (reinforcement == null || rebarGeometry == null || rebarGeometryNoHooks == null)
                {
                    throw new ArgumentNullException();
                }
                Diameter = rebarGeometry.Diameter;
                // Radii and shape come from the geometry with hooks. The no-hook geometry is used
                // only below, to judge the hooks.
                BendingRadiuses = rebarGeometry.BendingRadiuses;
                Shape = rebarGeometry.Shape;
                // Both hooks start as NO_HOOK, so a reinforcement type not matched below still
                // leaves them defined.
                StartHook = new RebarHookData();
                StartHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
                EndHook = new RebarHookData();
                EndHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;

                if (BendingRadiuses.Count > 0)
                {
                    //mandrel size is known only if all bending radiuses are equal
                    bool equalRadiuses = true;
                    // Neighbours are compared until the first difference. Radii 20, 20, 30 stop at
                    // the third and leave MandrelSize at its default 0; radii 20, 20, 20 give 40.
                    for (int i = 1; i < BendingRadiuses.Count & equalRadiuses; i++)
                    {
                        if (Compare.NE((double)BendingRadiuses[i - 1], (double)BendingRadiuses[i]))
                        {
                            equalRadiuses = false;
                        }
                    }
                    if (equalRadiuses)
                    {
                        MandrelSize = (double)BendingRadiuses[0] * 2;
                    }
                }
                else
                {
                    // Without radii the bar has no bends and the mandrel size is 0.
                    MandrelSize = 0;
                }

                // Each supported reinforcement type exposes its own StartHook and EndHook, and
                // these replace the defaults.
                if (reinforcement is SingleRebar)
                {
                    SingleRebar singleRebar = reinforcement as SingleRebar;
                    StartHook = singleRebar.StartHook;
                    EndHook = singleRebar.EndHook;
                }
                else if (reinforcement is RebarGroup)
                {
                    RebarGroup rebarGroup = reinforcement as RebarGroup;
                    StartHook = rebarGroup.StartHook;
                    EndHook = rebarGroup.EndHook;
                }
                else if (reinforcement is RebarMesh)
                {
                    RebarMesh rebarMesh = reinforcement as RebarMesh;
                    StartHook = rebarMesh.StartHook;
                    EndHook = rebarMesh.EndHook;
                }
                else if (reinforcement is CircleRebarGroup)
                {
                    CircleRebarGroup circleRebarGroup = reinforcement as CircleRebarGroup;
                    StartHook = circleRebarGroup.StartHook;
                    EndHook = circleRebarGroup.EndHook;
                }

                List<Point> pointsNoHooks = Geo.ConvertPolygon(rebarGeometryNoHooks);
                List<Point> points = Geo.ConvertPolygon(Shape);
                //the hook doesn't change the geometry
                if (Geo.CompareTwoPoints3D(pointsNoHooks.First(), points.First()))
                {
                    // A hook whose end point equals the no-hook geometry's end point adds nothing
                    // to the shape, so it is treated as NO_HOOK from here on.
                    StartHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
                }
                if (Geo.CompareTwoPoints3D(pointsNoHooks.Last(), points.Last()))
                {
                    EndHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
                }
                ReadReinforcementData(reinforcement);
                // The last step fills the list itself with the shape's points, in order.
                AddRange(Shape.Points.ToArray().Cast<Point>().ToList());
            }

            /// <summary>
            /// Gets the bending radiuses.
            /// </summary>
            /// <value>Bending radiuses.</value>
            public ArrayList BendingRadiuses
            {
                get
                {
                    return _BendingRadiuses;
                }
                private set
                {
                    _BendingRadiuses = value;
                }
            }

            /// <summary>
            /// Gets the diameter of the reinforcement.
            /// </summary>
            /// <value>Rebar diameter.</value>
            public double Diameter
            {
                get
                {
                    return _Diameter;
                }
                private set
                {
                    _Diameter = value;
                }
            }

            /// <summary>
            /// Gets the end rebar hook data.
            /// </summary>
            /// <value>The end hook data.</value>
            public RebarHookData EndHook
            {
                get
                {
                    return _EndHook;
                }
                private set
                {
                    _EndHook = value;
                }
            }

            /// <summary>
            /// Gets the bending mandrel diameter.
            /// </summary>
            /// <value>The mandrel diameter.</value>
            public double MandrelSize
            {
                get
                {
                    return _MandrelSize;
                }
                private set
                {
                    _MandrelSize = value;
                }
            }

            /// <summary>
            /// Gets the nominal diameter.
            /// </summary>
            /// <value>The size of the rebar.</value>
            public string RebarSize
            {
                get
                {
                    return _RebarSize;
                }
                private set
                {
                    _RebarSize = value;
                }
            }

            /// <summary>
            /// Gets the poly-line shape of reinforcement.
            /// </summary>
            /// <value>The shape.</value>
            public PolyLine Shape
            {
                get
                {
                    return _Shape;
                }
                private set
                {
                    _Shape = value;
                }
            }

            /// <summary>
            /// Gets the start rebar hook data.
            /// </summary>
            /// <value>The start hook data.</value>
            public RebarHookData StartHook
            {
                get
                {
                    return _StartHook;
                }
                private set
                {
                    _StartHook = value;
                }
            }

            public virtual void Reverse()
            {
                // Reverses the point list and Shape.Points and swaps the hooks, so StartHook again
                // belongs to the first point.
                base.Reverse();
                Shape.Points.Reverse();
                var tmpHook = StartHook;
                StartHook = EndHook;
                EndHook = tmpHook;
            }

            /// <summary>
            /// Update the coordinates of point by using hooks offsets.
            /// </summary>
            public Tuple<bool, bool> UpdatePoints()
            {
                // The start hook is judged first, on the radii as given, because a positive result
                // removes the entry at index 1.
                bool first =
                    HookGeometryChanges(StartHook);
                // Reversing radii and points lets the same front-based check serve the end hook,
                // since removing index 1 of the reversed list drops the second-to-last radius.
                // Example with radii r0 to r4: a start hook removes r1, and an end hook then
                // removes r3 of the original order.
                BendingRadiuses.Reverse();
                Shape.Points.Reverse();
                bool secound =
                    HookGeometryChanges(EndHook);
                // The second reversal restores the original order for later readers.
                BendingRadiuses.Reverse();
                Shape.Points.Reverse();
                // Item1 is the start hook result and Item2 the end hook result.
                return new Tuple<bool, bool>(first, secound);
            }

            /// <summary>
            /// Determines whether the hook changes the geometry and removes its bending radius.
            /// </summary>
            /// <param name="hook">The hook.</param>
            private bool HookGeometryChanges(RebarHookData hook)
            {
                bool bending = false;
                // A missing hook, or a shape of three points or fewer, leaves the geometry
                // unchanged.
                if (hook.Shape == RebarHookData.RebarHookShapeEnum.NO_HOOK) return bending;
                if (Shape.Points.Count <= 3) return bending;
                // Only hooks bent back past a right angle count: an angle in [-180, -90) or (90,
                // 180]. So 135 and -180 return true, while 90 and -90 return false.
                if ((Compare.GE(hook.Angle, -180) && Compare.LT(hook.Angle, -90))
                    || (Compare.GT(hook.Angle, 90) && Compare.LE(hook.Angle, 180)))
                {
                    bending = true;
                    BendingRadiuses.RemoveAt(1);
                }
                return bending;
            }
        }
    }
}
