/*
 * Matrix helpers that build a transform from basis vectors and read its rotation back as a
 * quaternion. BuildMatrix4x4 places right, up and forward as the first three columns.
 * MatrixToQuaternion then recovers the rotation those axes describe, when they are orthonormal.
 */
using UnityEngine;

namespace MathFunc
{
    /// <summary>
    /// 数学函数
    /// </summary>
    public static class MathBase
    {
        /// <summary>
        /// 以right、up、forward为旋转列，pos为平移列构造矩阵
        /// </summary>
        public static Matrix4x4 BuildMatrix4x4(Vector3 right, Vector3 up, Vector3 forward, Vector3 pos)
        {
            // Every element is assigned below, so the zero matrix from the constructor only serves
            // as storage.
            Matrix4x4 m = new Matrix4x4();
            m.m00 = right.x; m.m01 = up.x; m.m02 = forward.x; m.m03 = pos.x;
            m.m10 = right.y; m.m11 = up.y; m.m12 = forward.y; m.m13 = pos.y;
            m.m20 = right.z; m.m21 = up.z; m.m22 = forward.z; m.m23 = pos.z;
            m.m30 = 0.0f;    m.m31 = 0.0f; m.m32 = 0.0f;      m.m33 = 1.0f;
            return m;
        }

        /// <summary>
        /// 取矩阵的旋转部分为四元数
        /// </summary>
        public static Quaternion MatrixToQuaternion(Matrix4x4 m)
        {
            float x, y, z, w;
            // One of four formulas is chosen by whether the trace or a diagonal entry is largest;
            // this keeps the square root argument large and s well away from zero before dividing.
            float trace = m.m00 + m.m11 + m.m22;
            if (trace > 0.0f)
            {
                // Example: the identity matrix has trace 3, so s = sqrt(4) * 2 = 4, w = 1 and x =
                // y = z = 0.
                float s = Mathf.Sqrt(trace + 1.0f) * 2.0f;
                w = 0.25f * s;
                x = (m.m21 - m.m12) / s;
                y = (m.m02 - m.m20) / s;
                z = (m.m10 - m.m01) / s;
            }
            else if (m.m00 > m.m11 && m.m00 > m.m22)
            {
                float s = Mathf.Sqrt(1.0f + m.m00 - m.m11 - m.m22) * 2.0f;
                w = (m.m21 - m.m12) / s;
                x = 0.25f * s;
                y = (m.m01 + m.m10) / s;
                z = (m.m02 + m.m20) / s;
            }
            else if (m.m11 > m.m22)
            {
                // Example: a half turn about y has m00 = -1, m11 = 1, m22 = -1, so the trace is -1
                // and this branch runs; s = sqrt(4) * 2 = 4, y = 1, and x, z and w are 0.
                float s = Mathf.Sqrt(1.0f + m.m11 - m.m00 - m.m22) * 2.0f;
                w = (m.m02 - m.m20) / s;
                x = (m.m01 + m.m10) / s;
                y = 0.25f * s;
                z = (m.m12 + m.m21) / s;
            }
            else
            {
                float s = Mathf.Sqrt(1.0f + m.m22 - m.m00 - m.m11) * 2.0f;
                w = (m.m10 - m.m01) / s;
                x = (m.m02 + m.m20) / s;
                y = (m.m12 + m.m21) / s;
                z = 0.25f * s;
            }
            // The result is not normalised; a matrix whose axes are scaled gives a quaternion that
            // is not unit length.
            return new Quaternion(x, y, z, w);
        }
    }
}
