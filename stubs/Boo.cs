// Stand-in for the small piece of the Boo runtime that the game scripts call (no registry
// serves Boo.Lang); it does the same work as Boo's operators.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Boo's string + operand: the operand's text is appended.
		public static string op_Addition(string lhs, string rhs) => lhs + rhs;
		public static string op_Addition(string lhs, object rhs) => lhs + rhs;

		public static bool EqualityOperator(object lhs, object rhs) => Equals(lhs, rhs);
	}
}
