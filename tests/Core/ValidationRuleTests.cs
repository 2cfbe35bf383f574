/*
 * Checks that ValidationEngine reads rule attributes from a plain class and reports one issue per
 * failing property, named by ReferenceProperty. A whitespace caption fails the empty-string rule
 * at Fatal level. For MinimumLength, -2 and 65536 fail while 65535 passes, so the upper bound
 * accepts its own value.
 */
using System.Linq;
using TorveNor;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;
using Xunit;

namespace Tests.Core
{
    public class ValidationRuleTests
    {
        // Shaped like the parts' components (SilverPasswordBox's length bounds, a required caption).
        public class PasswordLike
        {
            [EmptyStringRule(BreakLevel.Fatal)]
            public string Caption { get; set; }

            [NumberAboveRule(-1)]
            [NumberBelowRule(65535)]
            public int MinimumLength { get; set; }
        }

        [Fact]
        public void RuleAttributesGiveTheirIssuesOnlyForBadValues()
        {
            ValidationIssue[] bad = ValidationEngine.RunRulesOnObject(new PasswordLike { Caption = " ", MinimumLength = -2 });
            Assert.Equal(new[] { "Caption", "MinimumLength" }, bad.Select(i => i.ReferenceProperty).OrderBy(n => n));
            Assert.Equal(BreakLevel.Fatal, bad.Single(i => i.ReferenceProperty == "Caption").Level);

            Assert.Empty(ValidationEngine.RunRulesOnObject(new PasswordLike { Caption = "Next", MinimumLength = 65535 }));
            Assert.False(ValidationEngine.IsValid(new PasswordLike { Caption = "Next", MinimumLength = 65536 }));
        }
    }
}
