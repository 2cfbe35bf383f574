// Stand-in for ComponentOne's C1.Silverlight.Extensions.From: points a binding at a source object and a property
// path written as a lambda (x => x.A.B becomes the path "A.B").
using System;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Windows;
using System.Windows.Data;

namespace C1.Silverlight
{
	public static class Extensions
	{
		public static Binding From<T>(this Binding binding, T source, System.Linq.Expressions.Expression<Func<T, object>> path)
		{
			binding.Source = source;
			binding.Path = new PropertyPath(PathOf(path.Body));
			return binding;
		}

		static string PathOf(Expression expression)
		{
			if (expression is UnaryExpression)
				return PathOf(((UnaryExpression)expression).Operand);
			var member = expression as MemberExpression;
			if (member == null)
				return string.Empty;
			string parent = PathOf(member.Expression);
			return parent.Length == 0 ? member.Member.Name : parent + "." + member.Member.Name;
		}
	}
}
