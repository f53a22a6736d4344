/*
 * Tests for the shared helpers: the LCD width check, the enum options, Find, and how the command
 * treats a parameter of the wrong type.
 */
using Sharp.Domain.Models;
using Sharp.Infra.Common;
using Sharp.Infra.Services;
using System.Linq;
using Xunit;

namespace SharpApp.Tests
{
    public class InfraTests
    {
        [Fact]
        public void StringLcdAcceptsTextsUpToTheLcdWidth()
        {
            var lcd = new StringLcdAttribute(4);
            Assert.True(lcd.Fits("ABCD"));
            Assert.True(lcd.Fits(null));
            Assert.False(lcd.Fits("ABCDE"));
        }

        [Fact]
        public void EnumOptionsListEachValueWithItsDescriptionOrName()
        {
            var options = new EnumOptionsAttribute(typeof(PassoTipo)).Options;
            Assert.Equal(System.Enum.GetValues(typeof(PassoTipo)).Cast<object>(), options.Select(o => o.Value));
            Assert.Equal("Dosar produto", options[0].Text);
            // The first PassoTipo's text is its description. A CommState value is expected to show
            // its bare name.
            Assert.Equal("Closed", new OptionDTO(Sharp.Domain.ViewModels.CommState.Closed).Text);
        }

        [Fact]
        public void FindGivesTheIndexOrMinusOne()
        {
            var items = new[] { "a", "b", "c" };
            Assert.Equal(1, Services.Enumerable.Find(items, "b"));
            Assert.Equal(-1, Services.Enumerable.Find(items, "x"));
        }

        [Fact]
        public void RelayCommandTakesAParameterOfAnotherTypeAsDefault()
        {
            string received = "unset";
            // The parameter 0 is not a string, so it becomes null. The predicate accepts null and
            // the action receives it, while "x" fails the predicate.
            var command = new RelayCommandAsync<string>(s => received = s, s => s == null);
            Assert.True(command.CanExecute(0));
            command.Execute(0);
            Assert.Null(received);
            Assert.False(command.CanExecute("x"));
        }
    }
}
