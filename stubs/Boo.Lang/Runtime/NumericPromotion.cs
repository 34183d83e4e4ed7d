// Stand-in for the Boo runtime (Boo.Lang.Runtime): Boo's numeric promotion rules, shared by the late-bound operators and coercions.
using System;

namespace Boo.Lang.Runtime
{
    internal static class NumericPromotion
    {
        // Numbers that take part in arithmetic and comparisons (Boo treats char as a number too).
        public static bool IsNumeric(TypeCode code)
        {
            return code >= TypeCode.Char && code <= TypeCode.Decimal;
        }

        // Types a value can be promoted between by Coerce and the Unbox helpers (the numbers plus bool).
        public static bool IsPromotable(TypeCode code)
        {
            return code == TypeCode.Boolean || IsNumeric(code);
        }

        public static TypeCode CodeOf(object value)
        {
            return value is IConvertible convertible ? convertible.GetTypeCode() : TypeCode.Object;
        }

        // The type both operands are converted to before a binary operation.
        public static TypeCode Widest(TypeCode a, TypeCode b)
        {
            if (a == TypeCode.Decimal || b == TypeCode.Decimal) return TypeCode.Decimal;
            if (a == TypeCode.Double || b == TypeCode.Double) return TypeCode.Double;
            if (a == TypeCode.Single || b == TypeCode.Single) return TypeCode.Single;
            if (a == TypeCode.UInt64 || b == TypeCode.UInt64) return IsSigned(a) || IsSigned(b) ? TypeCode.Int64 : TypeCode.UInt64;
            if (a == TypeCode.Int64 || b == TypeCode.Int64) return TypeCode.Int64;
            if (a == TypeCode.UInt32 || b == TypeCode.UInt32) return IsSigned(a) || IsSigned(b) ? TypeCode.Int64 : TypeCode.UInt32;
            return TypeCode.Int32;
        }

        private static bool IsSigned(TypeCode code)
        {
            return code == TypeCode.SByte || code == TypeCode.Int16 || code == TypeCode.Int32 || code == TypeCode.Int64;
        }

        // Converts a promotable value like a C# cast would (truncating, unchecked).
        public static object Convert(object value, TypeCode to)
        {
            IConvertible c = (IConvertible)value;
            switch (to)
            {
                case TypeCode.Boolean: return AsDouble(c) != 0;
                case TypeCode.Single: return (float)AsDouble(c);
                case TypeCode.Double: return AsDouble(c);
                case TypeCode.Decimal: return IsNumeric(c.GetTypeCode()) && c.GetTypeCode() != TypeCode.Char ? c.ToDecimal(null) : (decimal)AsInt64(c);
            }
            long l = AsInt64(c);
            unchecked
            {
                switch (to)
                {
                    case TypeCode.Char: return (char)l;
                    case TypeCode.SByte: return (sbyte)l;
                    case TypeCode.Byte: return (byte)l;
                    case TypeCode.Int16: return (short)l;
                    case TypeCode.UInt16: return (ushort)l;
                    case TypeCode.Int32: return (int)l;
                    case TypeCode.UInt32: return (uint)l;
                    case TypeCode.Int64: return l;
                    case TypeCode.UInt64: return c.GetTypeCode() == TypeCode.UInt64 ? c.ToUInt64(null) : (ulong)l;
                }
            }
            throw new InvalidCastException("Cannot convert " + value.GetType() + " to " + to + ".");
        }

        private static double AsDouble(IConvertible c)
        {
            switch (c.GetTypeCode())
            {
                case TypeCode.Boolean: return c.ToBoolean(null) ? 1 : 0;
                case TypeCode.Char: return c.ToChar(null);
                default: return c.ToDouble(null);
            }
        }

        private static long AsInt64(IConvertible c)
        {
            unchecked
            {
                switch (c.GetTypeCode())
                {
                    case TypeCode.Boolean: return c.ToBoolean(null) ? 1 : 0;
                    case TypeCode.Char: return c.ToChar(null);
                    case TypeCode.UInt64: return (long)c.ToUInt64(null);
                    case TypeCode.Single:
                    case TypeCode.Double: return (long)c.ToDouble(null);
                    case TypeCode.Decimal: return (long)decimal.Truncate(c.ToDecimal(null));
                    default: return c.ToInt64(null);
                }
            }
        }
    }
}
