/*
 * Builds the rotation for a layout panel's image from the panel's side and a bool flag. Each of
 * Left, Right, Top and Bottom maps to an angle of 0, 90, 180 or 270. Setting the flag turns the
 * image 180 degrees from its unset angle. A new RotateTransform is created on each call. Null
 * comes back unless exactly two values arrive, a LayoutLocation and then a bool.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace WCATSWPF.Common.Converter
{
    public class MultiLayoutImageRotateTransformConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Count() == 2)
            {
                if (values[0] is LayoutLocation && values[1] is bool)
                {
                    var location = (LayoutLocation)values[0];
                    var backFrm = (bool)values[1];
                    var rotateTransform = new RotateTransform();
                    // Left and Right mirror each other. Left is 0 when the flag is clear and 180
                    // when it is set, while Right is 180 clear and 0 set.
                    if (location == LayoutLocation.Left)
                    {
                        if (backFrm)
                        {
                            rotateTransform.Angle = 180;
                        }
                        else
                        {
                            rotateTransform.Angle = 0;
                        }
                    }
                    else if (location == LayoutLocation.Right)
                    {
                        if (backFrm)
                        {
                            rotateTransform.Angle = 0;
                        }
                        else
                        {
                            rotateTransform.Angle = 180;
                        }
                    }
                    else if (location == LayoutLocation.Top)
                    {
                        // Top is 90 when the flag is clear and 270 when it is set. Bottom below is
                        // the reverse: 270 clear and 90 set.
                        if (backFrm)
                        {
                            rotateTransform.Angle = 270;
                        }
                        else
                        {
                            rotateTransform.Angle = 90;
                        }
                    }
                    else if (location == LayoutLocation.Bottom)
                    {
                        if (backFrm)
                        {
                            rotateTransform.Angle = 90;
                        }
                        else
                        {
                            rotateTransform.Angle = 270;
                        }
                    }
                    // If the location matches none of the four tests, the transform keeps
                    // RotateTransform's default angle of 0 and the image is drawn unrotated.
                    return rotateTransform;
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("MultiLayoutImageRotateAngleConverter");
        }
    }
}
