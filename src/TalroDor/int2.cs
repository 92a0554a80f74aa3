/*
 * A two-integer value type with component-wise arithmetic and equality operators. Each operator
 * works on a copy of its left operand and returns that copy.
 */
using UnityEngine;
namespace TalroDor
{
    public struct int2
    {        
        public int X;
        public int Y;
        public int2(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }
        public static int2 MinusOne { get { return new int2(-1, -1); } }
        public static int2 Zero { get { return new int2(0, 0); } }

        public override string ToString()
        {
            return string.Format("[int2: {0} {1}]", this.X, this.Y);
        }

        /// <summary>
        /// Because int2 is a struct, value arrives as a copy, so changing it and returning it
        /// leaves the caller's operand unchanged.
        /// </summary>
        public static int2 operator +(int2 value, int2 plus)
        {
            value.X += plus.X;
            value.Y += plus.Y;
            return value;
        }
        /// <summary>
        /// Adds the same scalar to both components: (2,3) + 1 gives (3,4).
        /// </summary>
        public static int2 operator +(int2 value, int plus)
        {
            value.X += plus;
            value.Y += plus;
            return value;
        }

        public static int2 operator -(int2 value, int2 minus)
        {
            value.X -= minus.X;
            value.Y -= minus.Y;
            return value;
        }
        public static int2 operator -(int2 value, int minus)
        {
            value.X -= minus;
            value.Y -= minus;
            return value;
        }

        public static int2 operator *(int2 value, int mul)
        {
            value.X *= mul;
            value.Y *= mul;
            return value;
        }
        /// <summary>
        /// Multiplies per component, not as a dot product: (2,3) * (4,5) gives (8,15).
        /// </summary>
        public static int2 operator *(int2 value, int2 mul)
        {
            value.X *= mul.X;
            value.Y *= mul.Y;
            return value;
        }

        /// <summary>
        /// Integer division truncates toward zero in each component, so (7,-7) / 2 gives (3,-3); a
        /// divisor of 0 throws DivideByZeroException.
        /// </summary>
        public static int2 operator /(int2 value, int div)
        {
            value.X /= div;
            value.Y /= div;
            return value;
        }
        /// <summary>
        /// Divides per component, so a zero in either component of div throws
        /// DivideByZeroException.
        /// </summary>
        public static int2 operator /(int2 value, int2 div)
        {
            value.X /= div.X;
            value.Y /= div.Y;
            return value;
        }

        /// <summary>
        /// Two values are unequal as soon as either component differs.
        /// </summary>
        public static bool operator !=(int2 value, int2 another)
        {
            return (value.X != another.X) || (value.Y != another.Y);
        }
        public static bool operator ==(int2 value, int2 another)
        {
            return (value.X == another.X) && (value.Y == another.Y);
        }
    }
}
