// Stand-in for the Boo runtime (Boo.Lang, Boo.Lang.Runtime): ICallable and the RuntimeServices helpers the compiled scripts call.
using System;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang
{
	/// <summary>Something that can be called with an argument list.</summary>
	public interface ICallable
	{
		object Call(object[] args);
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>value as the given type: itself when it already is one (or null), numbers and enums converted
		/// (as Convert and Enum do), otherwise a user-defined conversion or a cast (which throws when impossible).</summary>
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			Type target = Nullable.GetUnderlyingType(toType) ?? toType;
			if (target.IsEnum) {
				if (value is string s) return Enum.Parse(target, s);
				if (IsNumber(value)) return Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			if ((IsNumber(value) || value is bool || value is char) && (IsNumberType(target) || target == typeof(bool) || target == typeof(char)))
				return Convert.ChangeType(value is Enum ? Convert.ToInt64(value, CultureInfo.InvariantCulture) : value, target, CultureInfo.InvariantCulture);
			MethodInfo op = FindConversion(value.GetType(), target) ?? FindConversion(target, target, value.GetType());
			if (op != null) return op.Invoke(null, new[] { value });
			throw new InvalidCastException("Cannot cast from '" + value.GetType() + "' to '" + toType + "'.");
		}

		/// <summary>a == b for the scripts: null-safe (a destroyed Unity object equals null), numbers by value across
		/// numeric types, otherwise Equals.</summary>
		public static bool EqualityOperator(object a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (a == null) return b.Equals(null);
			if (b == null) return a.Equals(null);
			if (IsNumber(a) && IsNumber(b) && !(a is Enum) && !(b is Enum)) {
				if (a is decimal || b is decimal) return Convert.ToDecimal(a, CultureInfo.InvariantCulture) == Convert.ToDecimal(b, CultureInfo.InvariantCulture);
				return Convert.ToDouble(a, CultureInfo.InvariantCulture) == Convert.ToDouble(b, CultureInfo.InvariantCulture);
			}
			return a.Equals(b);
		}

		/// <summary>String concatenation (null counts as empty).</summary>
		public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }

		/// <summary>The value's text followed by the string.</summary>
		public static string op_Addition(object lhs, string rhs) { return string.Concat(lhs?.ToString(), rhs); }

		static bool IsNumber(object value) { return value != null && IsNumberType(value.GetType()); }

		static bool IsNumberType(Type type)
		{
			switch (Type.GetTypeCode(type.IsEnum ? Enum.GetUnderlyingType(type) : type)) {
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32: case TypeCode.UInt32:
				case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}

		/// <summary>An op_Implicit or op_Explicit declared on owner that turns a from (default: owner) into a to.</summary>
		static MethodInfo FindConversion(Type owner, Type to, Type from = null)
		{
			from = from ?? owner;
			foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
				if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && to.IsAssignableFrom(m.ReturnType)
					&& m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(from)) return m;
			return null;
		}
	}
}
