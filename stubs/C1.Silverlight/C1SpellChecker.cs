// Stand-in for ComponentOne's C1.Silverlight.SpellChecker.C1SpellChecker: the checker a rich text box uses while
// typing. Only its construction is called; the box takes it as its SpellChecker.
namespace C1.Silverlight.SpellChecker
{
	public class C1SpellChecker
	{
	}
}
