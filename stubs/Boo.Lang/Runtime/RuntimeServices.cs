// Stand-in for the Boo runtime (Boo.Lang.Runtime): the late-bound operators, coercions and unboxing helpers that UnityScript-compiled code calls.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string lhs, string rhs)
        {
            return string.Concat(lhs, rhs);
        }

        public static string op_Addition(string lhs, object rhs)
        {
            return string.Concat(lhs, rhs);
        }

        public static string op_Addition(object lhs, string rhs)
        {
            return string.Concat(lhs, rhs);
        }

        /// <summary>
        /// Unlike the Boo runtime's Coerce, this one does not ask a value that implements Boo's
        /// ICoercible to convert itself. It goes straight from the identity check to numeric
        /// promotion and then to op_Implicit or op_Explicit.
        /// </summary>
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value))
            {
                return value;
            }
            TypeCode from = NumericPromotion.CodeOf(value), to = Type.GetTypeCode(toType);
            if (!toType.IsEnum && NumericPromotion.IsPromotable(from) && NumericPromotion.IsPromotable(to))
            {
                return NumericPromotion.Convert(value, to);
            }
            MethodInfo conversion = FindConversion(value.GetType(), toType, "op_Implicit") ?? FindConversion(value.GetType(), toType, "op_Explicit");
            if (conversion == null)
            {
                throw new InvalidCastException("Cannot coerce '" + value.GetType() + "' to '" + toType + "'.");
            }
            return Invoke(conversion, value);
        }

        public static int UnboxInt32(object value)
        {
            return value is int i ? i : Promotable(value).ToInt32(null);
        }

        public static float UnboxSingle(object value)
        {
            return value is float f ? f : Promotable(value).ToSingle(null);
        }

        public static bool UnboxBoolean(object value)
        {
            return value is bool b ? b : Promotable(value).ToBoolean(null);
        }

        // Boo's '==': numbers compare by value across types, otherwise Equals (either way round, so objects equal to null are honoured).
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == rhs)
            {
                return true;
            }
            if (lhs == null)
            {
                return rhs.Equals(null);
            }
            if (rhs == null)
            {
                return lhs.Equals(null);
            }
            TypeCode l = NumericPromotion.CodeOf(lhs), r = NumericPromotion.CodeOf(rhs);
            if (NumericPromotion.IsNumeric(l) && NumericPromotion.IsNumeric(r))
            {
                TypeCode to = NumericPromotion.Widest(l, r);
                return NumericPromotion.Convert(lhs, to).Equals(NumericPromotion.Convert(rhs, to));
            }
            if (lhs is System.Array la && rhs is System.Array ra)
            {
                if (la.Length != ra.Length)
                {
                    return false;
                }
                for (int i = 0; i < la.Length; i++)
                {
                    if (!EqualityOperator(la.GetValue(i), ra.GetValue(i)))
                    {
                        return false;
                    }
                }
                return true;
            }
            return lhs.Equals(rhs) || rhs.Equals(lhs);
        }

        // Boo truth: null and false are false, numbers are false when zero, a type's implicit bool conversion decides, anything else is true.
        public static bool ToBool(object value)
        {
            if (value == null)
            {
                return false;
            }
            if (value is bool b)
            {
                return b;
            }
            TypeCode code = NumericPromotion.CodeOf(value);
            if (NumericPromotion.IsNumeric(code))
            {
                return (bool)NumericPromotion.Convert(value, TypeCode.Boolean);
            }
            MethodInfo conversion = FindConversion(value.GetType(), typeof(bool), "op_Implicit");
            return conversion == null || (bool)Invoke(conversion, value);
        }

        private static IConvertible Promotable(object value)
        {
            if (value == null)
            {
                throw new NullReferenceException("Cannot unbox null.");
            }
            if (!NumericPromotion.IsPromotable(NumericPromotion.CodeOf(value)))
            {
                throw new InvalidCastException("Cannot unbox '" + value.GetType() + "' as a number.");
            }
            return (IConvertible)value;
        }

        // A static conversion operator on either type taking the value and returning something assignable to toType.
        private static MethodInfo FindConversion(Type from, Type toType, string name)
        {
            foreach (Type owner in new[] { from, toType })
            {
                for (Type t = owner; t != null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && toType.IsAssignableFrom(m.ReturnType) && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
                        {
                            return m;
                        }
                    }
                }
            }
            return null;
        }

        private static object Invoke(MethodInfo method, params object[] args)
        {
            try
            {
                return method.Invoke(null, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
