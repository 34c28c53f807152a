/*
 * Turns a coordinate in model units into a position in view units for a multi-binding, by scaling
 * it with the ratio of view extent to model extent and then clamping it. Convert reads both
 * extents and the requested value from the first three bound values, picks a calculation from the
 * PositionMode parameter and passes along any extra component size, offset or shift values. Each
 * end-based calculation subtracts its start-based counterpart from the view extent. The component
 * variants also pass a mirror flag, so the shared helper uses a lower bound that keeps the
 * mirrored position inside the view. Convert_ToViewDimension is the single scaling step behind
 * every calculation.
 */
using Core.Lib.Extensions;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace SafetySetting2.View.Converters
{
    public class PositioningMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// Bound values are model extent, view extent, requested model coordinate, then per-mode
        /// extras at indices 3 and 4; if the value count does not match the chosen mode, result
        /// stays 0.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var result = 0d; //The value which will be returned as the desired position.
            // A null array gives 0; otherwise every entry, with null entries checked as type
            // object, must be castable to double, or the array itself is returned instead of a
            // number.
            if (values == null)
                return result;
                             // Make sure we have model values to transform.
            if (values.All(x => (x?.GetType() ?? typeof(object)).IsCastableTo(typeof(double))))
            {
                // Get the position mode: start or end
                var mode = PositionMode.CalculateFromStart;
                // A parameter that is not a PositionMode, including null, leaves the start-based
                // default in place.
                if (parameter is PositionMode)
                    mode = (PositionMode)parameter;

                // Each case below also requires its exact value count, so four values with
                // CalculateFromStart still return 0.
                if (values.Length < 3)
                    return result;

                // Get the values
                double max_ViewDimension = System.Convert.ToDouble(values[1]);
                // Index 0 is the model extent and index 1 the view extent, so the binding must
                // list the model maximum before the view maximum.
                double max_ModelDimension = System.Convert.ToDouble(values[0]);
                double requested_ModelDimension = System.Convert.ToDouble(values[2]);

                // A mode value with no case here leaves the result at 0.
                switch (mode)
                {
                    case PositionMode.CalculateFromStart:
                        if (values.Length == 3)
                        {
                            // Example: view 200, model 50, requested 10 gives 10 * (200 / 50) =
                            // 40.
                            result = CalculateFromStart(
                                        max_ViewDimension,
                                        max_ModelDimension,
                                        requested_ModelDimension);
                        }
                        break;

                    case PositionMode.CalculateFromEnd:
                        if (values.Length == 3)
                        {
                            // Same example from the far end: 200 - 40 = 160.
                            result = CalculateFromEnd(
                                    max_ViewDimension,
                                    max_ModelDimension,
                                    requested_ModelDimension);
                        }
                        break;

                    case PositionMode.CalculateFromStartWithComponentDimension:
                        if (values.Length == 4)
                        {
                            // The component size keeps the component's far edge inside the view by
                            // lowering the upper limit.
                            var component_ViewDimension = System.Convert.ToDouble(values[3]);
                            result = CalculateFromStartWithComponentDimension(
                                        max_ViewDimension,
                                        max_ModelDimension,
                                        requested_ModelDimension,
                                        component_ViewDimension,
                                        false);
                        }

                        break;

                    case PositionMode.CalculateFromEndWithComponentDimension:
                        if (values.Length == 4)
                        {
                            var component_ViewDimension = System.Convert.ToDouble(values[3]);
                            result = CalculateFromEndWithComponentDimension(
                                        max_ViewDimension,
                                        max_ModelDimension,
                                        requested_ModelDimension,
                                        component_ViewDimension);
                        }
                        break;

                    case PositionMode.CalculateFromStartWithComponentDimensionAndOffset:
                        if (values.Length == 5)
                        {
                            var component_ViewOffset = System.Convert.ToDouble(values[4]);
                            var component_ViewDimension = System.Convert.ToDouble(values[3]);
                            // Here the component size is at index 3 and the offset at index 4;
                            // mirror false selects the left-edge rules.
                            result = CalculateFromStartWithComponentDimensionAndOffset(max_ViewDimension, max_ModelDimension, requested_ModelDimension, component_ViewDimension, component_ViewOffset, false);
                        }
                        break;
                    case PositionMode.CalculateFromEndWithComponentDimensionAndOffset:
                        if (values.Length == 5)
                        {
                            var component_ViewOffset = System.Convert.ToDouble(values[4]);
                            var component_ViewDimension = System.Convert.ToDouble(values[3]);

                            result = CalculateFromEndWithComponentDimensionAndOffset(max_ViewDimension, max_ModelDimension, requested_ModelDimension, component_ViewDimension, component_ViewOffset);
                        }
                        break;
                    case PositionMode.CalculateFromStartWithOffset:
                        if (values.Length == 4)
                        {
                            var component_ViewOffset = System.Convert.ToDouble(values[3]);
                            result = CalculateFromStartWithOffset(max_ViewDimension, max_ModelDimension, requested_ModelDimension, component_ViewOffset);
                        }
                        break;
                    case PositionMode.CalculateFromEndWithOffset:
                        if (values.Length == 4)
                        { 
                            var component_ViewOffset = System.Convert.ToDouble(values[3]);
                            result = CalculateFromEndWithOffset(max_ViewDimension, max_ModelDimension, requested_ModelDimension, component_ViewOffset);
                        }
                        break;
                    case PositionMode.CalculateFromEndWithOffsetAndMoveRequestedValue:
                        if (values.Length == 5)
                        {
                            // Unlike the component-and-offset modes, the offset here is index 3
                            // and the shift size index 4; the requested coordinate is reduced by
                            // that size before the end-based calculation, e.g. 10 - 4 = 6.
                            var component_ViewOffset = System.Convert.ToDouble(values[3]);
                            var movableDimensionSize = System.Convert.ToDouble(values[4]);

                            requested_ModelDimension -= movableDimensionSize;
                            result = CalculateFromEndWithOffset(max_ViewDimension, max_ModelDimension, requested_ModelDimension, component_ViewOffset);
                        }
                        break;
                    case PositionMode.CalculateFromEndAndMoveRequestedValue:
                        if (values.Length == 4)
                        {
                            // The shift size is subtracted from the requested coordinate first;
                            // with view 200, model 50, requested 10 and size 4, the result is 200
                            // - 24 = 176.
                            var movableDimensionSize = System.Convert.ToDouble(values[3]);

                            requested_ModelDimension -= movableDimensionSize;
                            result = CalculateFromEnd(
                                max_ViewDimension,
                                max_ModelDimension,
                                requested_ModelDimension);
                        }
                        break;
                }

                return result;
            }
            else
            {
                return values;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }


        /// <summary>
        /// Calculates the Dimensions
        /// </summary>
        /// <param name="max_ViewDimension"></param>
        /// <param name="max_ModelDimension"></param>
        /// <param name="requested_ModelDimension"></param>
        /// <returns></returns>
        private double CalculateFromEnd(
            double max_ViewDimension,
            double max_ModelDimension,
            double requested_ModelDimension)
        {
         // For a non-negative view extent the start result lies in [0, view], so this mirrored
         // result lies in that range too.
         var r=   max_ViewDimension - CalculateFromStart(
                max_ViewDimension,
                max_ModelDimension,
                requested_ModelDimension);
            return r;
        }

        private double CalculateFromStart(
            double max_ViewDimension,
            double max_ModelDimension,
            double requested_ModelDimension)
        {
            // Example: view 200, model 50, requested 60 gives 240, which the next check clamps to
            // 200.
            var current_ViewDimension = Convert_ToViewDimension(
                max_ViewDimension, 
                max_ModelDimension, 
                requested_ModelDimension);

            if ( max_ViewDimension < current_ViewDimension)
                return max_ViewDimension;

            if (current_ViewDimension < 0)
                return 0; // We don't want to give the view a NaN value.

            return current_ViewDimension;
        }

        private double CalculateFromStartWithComponentDimension(
            double max_ViewDimension,
            double max_ModelDimension,
            double requested_ModelDimension,
            double component_ViewDimension,
            Boolean mirror)
        {
            var current_ViewDimension = Convert_ToViewDimension(
                max_ViewDimension,
                max_ModelDimension,
                requested_ModelDimension);

            // The upper limit is the view extent minus the component size, so the component's far
            // edge stays inside; view 200 and component 30 give 170.
            var _mirrored_ViewDimensionSum = max_ViewDimension - component_ViewDimension;

            if (_mirrored_ViewDimensionSum < current_ViewDimension) // Check if offset.
                return _mirrored_ViewDimensionSum;

            // Mirror is set only by the end-based caller; raising the lower bound to the component
            // size means view minus the result never exceeds view minus component, e.g. 10 becomes
            // 30 and the end position is 170.
            if (mirror)
            {
                if (current_ViewDimension < component_ViewDimension) // Check bounds of element through componenetDimension.
                    return component_ViewDimension;

                return current_ViewDimension;
            }

            // Without mirroring, the lower bound is the plain start of the view.
            if (current_ViewDimension < 0)
                return 0; // We don't want to give the view a NaN value.

            return current_ViewDimension;
        }

        /// <summary>
        /// Calculates the Dimensions
        /// </summary>
        /// <param name="max_ViewDimension"></param>
        /// <param name="max_ModelDimension"></param>
        /// <param name="requested_ModelDimension"></param>
        /// <param name="component_ViewDimension"></param>
        /// <returns></returns>
        private double CalculateFromEndWithComponentDimension(
            double max_ViewDimension,
            double max_ModelDimension,
            double requested_ModelDimension,
            double component_ViewDimension)
        {
            // Example: view 200, model 50, requested 45 scales to 180, clamps to 170, and returns
            // 200 - 170 = 30.
            return max_ViewDimension - CalculateFromStartWithComponentDimension(
                max_ViewDimension,
                max_ModelDimension,
                requested_ModelDimension,
                component_ViewDimension,
                true);
        }

        private double CalculateFromStartWithComponentDimensionAndOffset(
            double max_ViewDimension,
            double max_ModelDimension,
            double requested_ModelDimension,
            double component_ViewDimension,
            double component_ViewOffset,
            bool mirror)
        {
            // The offset is added after scaling, in view units; view 200, model 50, requested 10,
            // offset 5 gives 45.
            var current_ViewDimension = Convert_ToViewDimension(
                max_ViewDimension,
                max_ModelDimension,
                requested_ModelDimension) + component_ViewOffset;
            // With view 200 and component 30 the position is capped at 170 whatever the offset.
            var limit_ViewDimension = max_ViewDimension - component_ViewDimension;

            if (limit_ViewDimension < current_ViewDimension)
                return limit_ViewDimension;

            if (mirror)
            {
                // When mirrored, the lower bound is offset plus component size, so the end-based
                // result is at most view minus both, e.g. 200 - 35 = 165 with offset 5 and
                // component 30.
                if (current_ViewDimension < component_ViewOffset + component_ViewDimension)
                    return component_ViewOffset + component_ViewDimension;

                return current_ViewDimension;
            }

            // Only reached when the scaled part is negative; the result then jumps to offset plus
            // component size, e.g. 5 + 30 = 35.
            if (current_ViewDimension < component_ViewOffset)
                return component_ViewOffset + component_ViewDimension; //For the exceptional case that the elembent would get cut off at the left.

            return current_ViewDimension;
        }

        private double CalculateFromEndWithComponentDimensionAndOffset(
            double max_ViewDimension,
            double max_ModelDimension,
            double requested_ModelDimension,
            double component_ViewDimension,
            double component_ViewOffset)
        {
            // Mirror true makes the helper use offset plus component as its lower bound.
            return max_ViewDimension - CalculateFromStartWithComponentDimensionAndOffset(
                max_ViewDimension,
                max_ModelDimension,
                requested_ModelDimension,
                component_ViewDimension,
                component_ViewOffset,
                true);
        }

        /// <summary>
        /// Calculates the Dimensions
        /// </summary>
        /// <param name="max_ViewDimension"></param>
        /// <param name="max_ModelDimension"></param>
        /// <param name="requested_ModelDimension"></param>
        /// <param name="component_ViewOffset"></param>
        /// <returns></returns>
        private double CalculateFromStartWithOffset(
         double max_ViewDimension,
            double max_ModelDimension,
            double requested_ModelDimension,
                        double component_ViewOffset)
        {
            var current_ViewDimension = Convert_ToViewDimension(
                max_ViewDimension,
                max_ModelDimension,
                requested_ModelDimension)+component_ViewOffset;

            // The upper clamp is the full view extent, not the extent minus the offset.
            if (max_ViewDimension < current_ViewDimension)
                return max_ViewDimension; //For the exceptional case that the elembent would get cut off at the right.

            // current is below the offset only when the scaled part is negative, for example a
            // negative requested value.
            if(current_ViewDimension<component_ViewOffset)
            {
                return component_ViewOffset; //For the exceptional case that the elembent would get cut off at the left.
            }
            return current_ViewDimension;
        }


        /// <summary>
        /// Only an exact zero model extent gives 0; otherwise the requested value is scaled
        /// linearly, e.g. 10 * (200 / 50) = 40.
        /// </summary>
        private double Convert_ToViewDimension(double max_ViewDimension, double max_ModelDimension, double requested_ModelDimension)
        {
            //We need to make sure we dont do a zero divide.
            return Equals(max_ModelDimension, 0d) ? 0 : requested_ModelDimension * (max_ViewDimension / max_ModelDimension);
        }

        /// <summary>
        /// Calculates the Dimensions
        /// </summary>
        /// <param name="max_ViewDimension"></param>
        /// <param name="max_ModelDimension"></param>
        /// <param name="requested_ModelDimension"></param>
        /// <param name="component_ViewOffset"></param>
        /// <returns></returns>
        private double CalculateFromEndWithOffset(
         double max_ViewDimension,
            double max_ModelDimension,
            double requested_ModelDimension,
                        double component_ViewOffset)
        {
            // The start result lies between offset and view extent, so this one lies between 0 and
            // view minus offset; view 200, model 50, requested 10, offset 5 gives 200 - 45 = 155.
            return max_ViewDimension - CalculateFromStartWithOffset(
                max_ViewDimension,
                max_ModelDimension,
                requested_ModelDimension,
                component_ViewOffset);
        }
    }
}
