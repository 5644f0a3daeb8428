/*
 * Builds a to-do list from the command-line arguments, shows the items not yet done through a
 * filtered view, marks the first one done with a typed command, and prints the list again. It then
 * prints each name with its 64-bit hash as 16 hex digits.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Common.Collections.ObjectModel;
using Common.ComponentModel;
using Common.Input;
using Common.Utils;

namespace Example
{
    /// <summary>
    /// Done notifies in its setter, so a filtered view can react when an item is completed; Name
    /// does not notify.
    /// </summary>
    class Item : ViewModelBase
    {
        public string Name { get; set; }

        bool done;
        public bool Done
        {
            get { return done; }
            set { done = value; OnPropertyChanged(); }
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            var items = new ObservableCollection<Item>();
            foreach (var name in args)
            {
                items.Add(new Item { Name = name });
            }
            var todo = new CollectionView<Item>(items, i => !i.Done);
            ICommand complete = new RoutedCommand<Item>(i => i.Done = true);

            Console.WriteLine("To do: " + string.Join(", ", todo.Select(i => i.Name)));
            // With no arguments the view is empty and there is nothing to complete.
            if (todo.Count > 0 && complete.CanExecute(todo[0]))
            {
                complete.Execute(todo[0]);
            }
            // With arguments a b c, this prints "a, b, c" first and "b, c" here.
            Console.WriteLine("After completing the first: " + string.Join(", ", todo.Select(i => i.Name)));
            foreach (var item in items)
            {
                Console.WriteLine("{0}: {1:x16}", item.Name, item.Name.GetHashFNV1a());
            }
        }
    }
}
