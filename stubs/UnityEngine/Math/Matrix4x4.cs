// Stand-in for the Unity engine: the Matrix4x4 transform matrix, written from what the game's code calls.
namespace UnityEngine
{
    // Column-vector convention: a point p maps to M * p; mRC is row R, column C.
    public struct Matrix4x4
    {
        /// <summary>
        /// Unity's struct also offers identity, zero and an indexer; here a matrix starts from
        /// default (all zeros) or from TRS.
        /// </summary>
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        // Translation * Rotation * Scale: scales first, then rotates, then moves.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 c0 = q * new Vector3(s.x, 0f, 0f);
            Vector3 c1 = q * new Vector3(0f, s.y, 0f);
            Vector3 c2 = q * new Vector3(0f, 0f, s.z);
            return new Matrix4x4
            {
                m00 = c0.x, m01 = c1.x, m02 = c2.x, m03 = pos.x,
                m10 = c0.y, m11 = c1.y, m12 = c2.y, m13 = pos.y,
                m20 = c0.z, m21 = c1.z, m22 = c2.z, m23 = pos.z,
                m30 = 0f, m31 = 0f, m32 = 0f, m33 = 1f,
            };
        }

        public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
            m00 * p.x + m01 * p.y + m02 * p.z + m03,
            m10 * p.x + m11 * p.y + m12 * p.z + m13,
            m20 * p.x + m21 * p.y + m22 * p.z + m23);

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            float[] x = a.ToArray(), y = b.ToArray(), r = new float[16];
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += x[row * 4 + k] * y[k * 4 + col];
                    }

                    r[row * 4 + col] = sum;
                }
            }

            return FromArray(r);
        }

        // Gauss-Jordan elimination with partial pivoting; a singular matrix gives all zeros.
        public Matrix4x4 inverse
        {
            get
            {
                float[] src = ToArray();
                double[,] a = new double[4, 8];
                for (int row = 0; row < 4; row++)
                {
                    for (int col = 0; col < 4; col++)
                    {
                        a[row, col] = src[row * 4 + col];
                    }

                    a[row, 4 + row] = 1.0;
                }

                for (int col = 0; col < 4; col++)
                {
                    int pivot = col;
                    for (int row = col + 1; row < 4; row++)
                    {
                        if (System.Math.Abs(a[row, col]) > System.Math.Abs(a[pivot, col]))
                        {
                            pivot = row;
                        }
                    }

                    if (System.Math.Abs(a[pivot, col]) < 1e-12)
                    {
                        return new Matrix4x4();
                    }

                    for (int k = 0; k < 8; k++)
                    {
                        (a[col, k], a[pivot, k]) = (a[pivot, k], a[col, k]);
                    }

                    double scale = a[col, col];
                    for (int k = 0; k < 8; k++)
                    {
                        a[col, k] /= scale;
                    }

                    for (int row = 0; row < 4; row++)
                    {
                        if (row == col || a[row, col] == 0.0)
                        {
                            continue;
                        }

                        double factor = a[row, col];
                        for (int k = 0; k < 8; k++)
                        {
                            a[row, k] -= factor * a[col, k];
                        }
                    }
                }

                float[] r = new float[16];
                for (int row = 0; row < 4; row++)
                {
                    for (int col = 0; col < 4; col++)
                    {
                        r[row * 4 + col] = (float)a[row, 4 + col];
                    }
                }

                return FromArray(r);
            }
        }

        private float[] ToArray() => new[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };

        private static Matrix4x4 FromArray(float[] r) => new Matrix4x4
        {
            m00 = r[0], m01 = r[1], m02 = r[2], m03 = r[3],
            m10 = r[4], m11 = r[5], m12 = r[6], m13 = r[7],
            m20 = r[8], m21 = r[9], m22 = r[10], m23 = r[11],
            m30 = r[12], m31 = r[13], m32 = r[14], m33 = r[15],
        };
    }
}
