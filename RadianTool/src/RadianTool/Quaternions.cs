/*
 * Converts quaternion components q0..q3 into tilt angles in degrees and a nine-element rotation
 * matrix, using only static helpers that share no state. The tilt routine takes its heading from
 * q0 and q3 alone and its other two angles from pairwise products, sending every angle through the
 * radian-to-degree helper. Neither method normalizes its input.
 */
using System;
using System.IO.Ports;

namespace RadianTool
{
    public class Quaternions
    {
        
        public static double RadiansToDegrees(double rad)
        {
            double degrees = rad * (180.0 / Math.PI);
            return degrees;
        }

        public static double DegreesToRadians(double degrees)
        {
            double rad = degrees * Math.PI / 180;
            return rad;
        }

        /// <summary>
        /// Returns three angles in degrees; index 2 always ends in the range 0 to 360.
        /// </summary>
        public static double[] MakeTiltAngles(float q0, float q1, float q2, float q3)
        {
            double[] rpy = null;
            rpy = new double[3];
            double sinp, fabsr, fabsp;
            double sinr, cosy, siny;

            cosy = (double)q0 * (double)q0;
            siny = (double)q3 * (double)q3;
            // Example: q0 = q3 = 0.7071 gives atan2(-1, 0) = -90, which the check below shifts to
            // 270.
            rpy[2] = RadiansToDegrees(Math.Atan2(-2.0 * ((double)q0 * (double)q3), cosy - siny));
            if (rpy[2] < 0.0) //  check the range of a tan
            {
                rpy[2] = rpy[2] + 360.0;
            }
            sinr = 2.0 * ((double)q2 * (double)q3 + (double)q0 * (double)q1);
            sinp = 2.0 * ((double)q1 * (double)q3 - (double)q0 * (double)q2);
            // Values above 0.9999 would put Asin at or past its domain edge, where it returns NaN,
            // so that angle snaps to plus or minus 90 by sign and the other angle becomes 0. Pitch
            // is tested first and wins if both are large.
            fabsp = Math.Abs((float)sinp);
            fabsr = Math.Abs((float)sinr);
            if (fabsp > 0.9999)
            {
                rpy[0] = RadiansToDegrees(0.0);
                rpy[1] = RadiansToDegrees(Math.PI / 2 * (sinp / fabsp));
            }
            else if (fabsr > 0.9999)
            {
                rpy[0] = RadiansToDegrees(Math.PI / 2 * (sinr / fabsr));
                rpy[1] = RadiansToDegrees(0.0);
            }
            else
            {
                rpy[0] = RadiansToDegrees(Math.Asin(sinr));
                rpy[1] = RadiansToDegrees(Math.Asin(sinp));
            }
            return rpy;
        }

        /// <summary>
        /// Each entry is computed in double and narrowed to float; the quaternion (1,0,0,0) yields
        /// 1 at indices 0, 4 and 8 and 0 elsewhere.
        /// </summary>
        public static float[] QuaternionsToRotMatrix(float q0, float q1, float q2, float q3)
        {
            float[] rotMatrix = null;
            rotMatrix = new float[9];
            rotMatrix[0] = (float) ((double) q0 * (double) q0 + (double) q1 * (double) q1 - (double) q2 * (double) q2 - (double) q3 * (double) q3);
            rotMatrix[1] = (float) (2.0 * ((double) q1 * (double) q2 + (double) q0 * (double) q3));
            rotMatrix[2] = (float) (2.0 * ((double) q1 * (double) q3 - (double) q0 * (double) q2));
            rotMatrix[3] = (float) (2.0 * ((double) q1 * (double) q2 - (double) q0 * (double) q3));
            rotMatrix[4] = (float) ((double) q0 * (double) q0 - (double) q1 * (double) q1 + (double) q2 * (double) q2 - (double) q3 * (double) q3);
            rotMatrix[5] = (float) (2.0 * ((double) q2 * (double) q3 + (double) q0 * (double) q1));
            rotMatrix[6] = (float) (2.0 * ((double) q1 * (double) q3 + (double) q0 * (double) q2));
            rotMatrix[7] = (float) (2.0 * ((double) q2 * (double) q3 - (double) q0 * (double) q1));
            rotMatrix[8] = (float) ((double) q0 * (double) q0 - (double) q1 * (double) q1 - (double) q2 * (double) q2 + (double) q3 * (double) q3);
            return rotMatrix;
        }

    }
}
