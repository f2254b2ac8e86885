/*
 * Holds a four-component quaternion in W, X, Y, Z order in one double array. It can be built from
 * arrays, from another quaternion or from a 3×3 rotation matrix, and converted back to arrays.
 * Components are read through named properties, or read and written through a range-checked
 * indexer, so instances are mutable. Norm and Normalize work on all four components, and Normalize
 * returns a new instance rather than changing this one. Equality and hashing use the four stored
 * values exactly.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Alrinor.Scanning.Mathematics {
    public class Quaternion {
        /// <summary>
        /// Always length 4, since every constructor enforces or allocates four slots; index 0 is W
        /// and 1 to 3 are X, Y, Z.
        /// </summary>
        private readonly double[] values;
        /// <summary>
        /// The parameterless constructor clones this array, so writes through the indexer never
        /// reach the shared static.
        /// </summary>
        private static readonly double[] Identity = { 1, 0, 0, 0 };

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Quaternion() {
            this.values = (double[])Identity.Clone();
        }
              

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
        public Quaternion( double[] values ) {
            if(values.Length != 4) {
                throw new System.ArgumentException("values");
            }
            this.values = values;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Quaternion( float[] values ) {
            if(values.Length != 4) {
                throw new System.ArgumentException("values");
            }
            this.values = new double[4];
            for (int i = 0; i < values.Length; i++) {
                this.values[i] = values[i];
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Quaternion( Quaternion other )
            :this() {
            Array.Copy(other.values, this.values, other.values.Length);
        }

        public double W {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.values[0]; }
        }

        public double X {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.values[1]; }
        }

        public double Y { 
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.values[2]; } 
        }

        public double Z { 
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.values[3]; } 
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double Norm() {
            return Math.Sqrt(this.values.Sum(a => a * a));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Quaternion Normalize() {
            var length = this.Norm();
            return new Quaternion(this.values.Select(a => a / length).ToArray());
        }

        public double this[int index] {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                if(index < 0 || index > 3) {
                    throw new System.IndexOutOfRangeException();
                }
                return this.values[index];
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if(index < 0 || index > 3) {
                    throw new System.IndexOutOfRangeException();
                }
                this.values[index] = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static implicit operator double[](Quaternion q) {
            double[] d = new double[4];
            for (int i = 0; i < 4; i++) {
                d[i] = q.values[i];
            }
            return d;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static implicit operator float[](Quaternion q) {
            float[] d = new float[4];
            for (int i = 0; i < 4; i++) {
                d[i] = (float)q.values[i];
            }
            return d;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Quaternion FromRotationMatrix(Matrix rotationMatrix) {
            if (rotationMatrix.NumColumns != rotationMatrix.NumRows) {
                throw new System.ArgumentException("Matrix is not square", "rotationMatrix");
            }

            if (rotationMatrix.NumColumns != 3) {
                throw new System.ArgumentException("Matrix is not a rotation matrix", "rotationMatrix");
            }

            Quaternion q = new Quaternion();
            double t = rotationMatrix.Trace();
            // When Trace() is positive, 1 + t is above 1, so W is computed first and 4·W serves as
            // the divisor for the other three components.
            if (t > 0) {
                q[0] = 0.5 * Math.Sqrt(1 + t);
                q[1] = (rotationMatrix[3, 2] - rotationMatrix[2, 3]) / (4 * q[0]);
                q[2] = (rotationMatrix[1, 3] - rotationMatrix[3, 1]) / (4 * q[0]);
                q[3] = (rotationMatrix[2, 1] - rotationMatrix[1, 2]) / (4 * q[0]);
            } else if ((rotationMatrix[1, 1] > rotationMatrix[2, 2]) && (rotationMatrix[1, 1] > rotationMatrix[3, 3])) {
                q[0] = (rotationMatrix[3, 2] - rotationMatrix[2, 3]) / (2 * Math.Sqrt(1 + rotationMatrix[1, 1] - rotationMatrix[2, 2] - rotationMatrix[3, 3]));
                q[1] = 0.5 * Math.Sqrt(1 + rotationMatrix[1, 1] - rotationMatrix[2, 2] - rotationMatrix[3, 3]);
                q[2] = (rotationMatrix[1, 2] + rotationMatrix[2, 1]) / (2 * Math.Sqrt(1 + rotationMatrix[1, 1] - rotationMatrix[2, 2] - rotationMatrix[3, 3]));
                q[3] = (rotationMatrix[1, 3] + rotationMatrix[3, 1]) / (2 * Math.Sqrt(1 + rotationMatrix[1, 1] - rotationMatrix[2, 2] - rotationMatrix[3, 3]));
            } else if (rotationMatrix[2, 2] > rotationMatrix[3, 3]) {
                q[0] = (rotationMatrix[1, 3] - rotationMatrix[3, 1]) / (2 * Math.Sqrt(1 + rotationMatrix[2, 2] - rotationMatrix[1, 1] - rotationMatrix[3, 3]));
                q[1] = (rotationMatrix[1, 2] + rotationMatrix[2, 1]) / (2 * Math.Sqrt(1 + rotationMatrix[2, 2] - rotationMatrix[1, 1] - rotationMatrix[3, 3]));
                q[2] = 0.5 * Math.Sqrt(1 + rotationMatrix[2, 2] - rotationMatrix[1, 1] - rotationMatrix[3, 3]);
                q[3] = (rotationMatrix[2, 3] + rotationMatrix[3, 2]) / (2 * Math.Sqrt(1 + rotationMatrix[2, 2] - rotationMatrix[1, 1] - rotationMatrix[3, 3]));
            } else {
                q[0] = (rotationMatrix[2, 1] - rotationMatrix[1, 2]) / (2 * Math.Sqrt(1 + rotationMatrix[3, 3] - rotationMatrix[1, 1] - rotationMatrix[2, 2]));
                q[1] = (rotationMatrix[1, 3] + rotationMatrix[3, 1]) / (2 * Math.Sqrt(1 + rotationMatrix[3, 3] - rotationMatrix[1, 1] - rotationMatrix[2, 2]));
                q[2] = (rotationMatrix[2, 3] + rotationMatrix[3, 2]) / (2 * Math.Sqrt(1 + rotationMatrix[3, 3] - rotationMatrix[1, 1] - rotationMatrix[2, 2]));
                q[3] = 0.5 * Math.Sqrt(1 + rotationMatrix[3, 3] - rotationMatrix[1, 1] - rotationMatrix[2, 2]);
            }

            return q;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected bool Equals(Quaternion other) {
            return this.values.SequenceEqual(other.values);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) {
                return false;
            }
            if (ReferenceEquals(this, obj)) {
                return true;
            }
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a plain Quaternion.
            if (obj.GetType() != this.GetType()) {
                return false;
            }
            return Equals((Quaternion)obj);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode() {
            return (this.values != null ? HashCode.Combine(this.values[0], this.values[1], this.values[2], this.values[3]) : 0);
        }
    }
}
