/*
 * Tests the command classes. CanExecute depends on a settable flag together with a validator, and
 * the typed command accepts only its own type or null.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Common.Input;
using Xunit;

namespace Common.Tests
{
    public class InputTests
    {
        [Fact]
        public void RoutedCommandIsGatedByFlagAndValidator()
        {
            object executed = null;
            // The action records its parameter, and the validator accepts only ints.
            var command = new RoutedCommand(p => executed = p, p => p is int);
            ICommand icommand = command;
            var events = new List<string>();
            command.CanExecuteChanged += (s, e) => events.Add("CanExecuteChanged");
            command.PropertyChanged += (s, e) => events.Add(e.PropertyName);

            Assert.True(icommand.CanExecute(1));
            Assert.False(icommand.CanExecute("1"));

            // The flag is already true here, since CanExecute(1) passed, so setting it again
            // raises nothing.
            command.CanExecute = true;
            Assert.Empty(events);
            command.CanExecute = false;
            // A real change raises CanExecuteChanged before PropertyChanged.
            Assert.Equal(new[] { "CanExecuteChanged", "CanExecute" }, events);
            Assert.False(icommand.CanExecute(1));

            // Execute does not check the flag; it runs while CanExecute is false.
            icommand.Execute(5);
            Assert.Equal(5, executed);
        }

        [Fact]
        public void TypedRoutedCommandAcceptsItsTypeOrNull()
        {
            ICommand command = new RoutedCommand<string>(s => { });
            Assert.True(command.CanExecute("a"));
            Assert.True(command.CanExecute(null));
            Assert.False(command.CanExecute(1));
        }
    }
}
