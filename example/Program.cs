/*
 * Runs each extension method from Sellerix.ObjectExtensions once on small sample values and prints
 * the results to the console as a usage demo.
 */
using System;
using System.Collections.Generic;
using Sellerix.ObjectExtensions;

namespace Example
{
    /// <summary>
    /// Person carries [Serializable] like the tests' Node; the tests expect DeepClone to throw
    /// ArgumentException for a class without it.
    /// </summary>
    [Serializable]
    public class Person
    {
        public string Name { get; set; }
        public List<string> Tags { get; set; }
    }

    public class Employee : Person
    {
        public string Badge { get; set; }
    }

    public static class Program
    {
        public static void Main()
        {
            var ann = new Person { Name = "Ann", Tags = new List<string> { "admin" } };
            var clone = ann.DeepClone();
            // ReferenceEquals on the two Tags lists shows whether the list was copied or shared; a
            // deep clone should print False.
            Console.WriteLine($"DeepClone: {clone.Name} [{string.Join(",", clone.Tags)}], same list: {ReferenceEquals(ann.Tags, clone.Tags)}");
            Console.WriteLine($"GetValue: \"42\" -> {"42".GetValue<int>()}, \"abc\" -> {"abc".GetValue(-1)}");
            Console.WriteLine($"GetConvertedValue: \"3.5\" -> {"3.5".GetConvertedValue(typeof(double))}");
            // Interpolation holes are evaluated left to right, so the call assigns parsed before
            // parsed is printed; "x1" is expected to print False, 0.
            Console.WriteLine($"TryGetValue: \"x1\" -> {"x1".TryGetValue(out int parsed)}, {parsed}");
            Console.WriteLine($"GetDefaultValue: typeof(int) -> {typeof(int).GetDefaultValue()}");
            Console.WriteLine($"Construct: Employee {ann.Construct<Person, Employee>().Name}");
            Console.WriteLine($"GetProperty: {ObjectExtensions.GetProperty<Person>(p => p.Name).Name}");
        }
    }
}
