/*
 * Rotation maths for label content limited to quarter turns: angles snap to 0, 90, 180 or 270, and
 * every helper rotates about a rectangle's centre or a given point. ApplyRotationTransform turns a
 * Graphics around the centre of the bounds, and GetRotatedCorners reports where the corners land.
 * The InverseRotate methods map points and offsets back by turning the opposite way.
 */
using System;
using System.Drawing;

namespace DalmeRio.PrintSDK.Rendering
{
    public static class RotationHelper
    {
        /// <summary>
        /// Reduces to 0..359, then snaps to the nearest quarter turn, with ties going up. Example:
        /// -30 becomes 330, which is 315 or more, so 0; 45 gives 90; 135 gives 180.
        /// </summary>
        public static int Normalize(int angle)
        {
            angle = angle % 360;
            if (angle < 0) angle += 360;
            if (angle >= 315 || angle < 45) return 0;
            if (angle < 135) return 90;
            if (angle < 225) return 180;
            return 270;
        }

        /// <summary>
        /// Corners are returned in the order top-left, top-right, bottom-right, bottom-left of the
        /// unrotated box, each turned about its centre. At 0 they come back exact; at other angles
        /// float cos and sin can add tiny rounding noise.
        /// </summary>
        public static PointF[] GetRotatedCorners(float x, float y, float w, float h, int rotation)
        {
            rotation = Normalize(rotation);
            if (rotation == 0)
            {
                return new PointF[]
                {
                    new PointF(x, y),
                    new PointF(x + w, y),
                    new PointF(x + w, y + h),
                    new PointF(x, y + h)
                };
            }

            float cx = x + w / 2f;
            float cy = y + h / 2f;
            double rad = rotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad);
            float sin = (float)Math.Sin(rad);
            PointF[] corners = new PointF[4];
            float[] dx = { -w / 2f, w / 2f, w / 2f, -w / 2f };
            float[] dy = { -h / 2f, -h / 2f, h / 2f, h / 2f };
            for (int i = 0; i < 4; i++)
            {
                corners[i] = new PointF(
                    cx + dx[i] * cos - dy[i] * sin,
                    cy + dx[i] * sin + dy[i] * cos);
            }
            return corners;
        }

        public static void ApplyRotationTransform(Graphics g, RectangleF bounds, int rotation)
        {
            rotation = Normalize(rotation);
            // Empty bounds skip the transform. The rotation is added to g's current transform and
            // is not undone here, so a caller must save and restore g's state to drop it.
            if (rotation == 0 || bounds.Width <= 0 || bounds.Height <= 0) return;
            float cx = bounds.X + bounds.Width / 2f;
            float cy = bounds.Y + bounds.Height / 2f;
            g.TranslateTransform(cx, cy);
            g.RotateTransform(rotation);
            g.TranslateTransform(-cx, -cy);
        }

        public static PointF InverseRotatePoint(PointF point, PointF center, int rotation)
        {
            rotation = Normalize(rotation);
            if (rotation == 0) return point;
            double rad = -rotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad);
            float sin = (float)Math.Sin(rad);
            float dx = point.X - center.X;
            float dy = point.Y - center.Y;
            return new PointF(
                center.X + dx * cos - dy * sin,
                center.Y + dx * sin + dy * cos);
        }

        /// <summary>
        /// Applies the same inverse rotation as InverseRotatePoint, but with no centre, because an
        /// offset between two points does not depend on where the rotation is centred.
        /// </summary>
        public static PointF InverseRotateDelta(PointF delta, int rotation)
        {
            rotation = Normalize(rotation);
            if (rotation == 0) return delta;
            double rad = -rotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad);
            float sin = (float)Math.Sin(rad);
            return new PointF(
                delta.X * cos - delta.Y * sin,
                delta.X * sin + delta.Y * cos);
        }
    }
}
