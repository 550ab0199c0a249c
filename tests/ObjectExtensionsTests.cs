/*
 * Unit tests set the expected behaviour of the Sellerix.ObjectExtensions methods. They cover deep
 * cloning of an object graph, conversion with fallbacks, the default value of a type, building a
 * derived object from a base one, and naming a property from a lambda. Each test method checks the
 * normal result of one extension along with its edge cases, such as null input, failed conversion
 * or a rejected argument.
 */
using System;
using System.Collections.Generic;
using Sellerix.ObjectExtensions;
using Xunit;

namespace Sellerix.ObjectExtensions.Tests
{
    /// <summary>
    /// Marked [Serializable], unlike Plain, which the tests expect DeepClone to reject.
    /// </summary>
    [Serializable]
    public class Node
    {
        public List<int> Items { get; set; }
        public Node Child { get; set; }
    }

    public class Plain
    {
    }

    public class Person
    {
        public string Name { get; set; }
        public int Age { get; set; }
    }

    public class Employee : Person
    {
        /// <summary>
        /// Hides Person.Name, so employee.Name in Construct_CopiesBaseProperties reads this
        /// property, not the base one.
        /// </summary>
        public new string Name { get; set; }
        public string Badge { get; set; }
    }

    public class ObjectExtensionsTests
    {
        [Fact]
        public void DeepClone_CopiesTheWholeGraph()
        {
            var source = new Node { Items = new List<int> { 1, 2 }, Child = new Node { Items = new List<int> { 3 } } };
            var clone = source.DeepClone();
            Assert.Equal(new[] { 1, 2 }, clone.Items);
            Assert.Equal(new[] { 3 }, clone.Child.Items);
            // NotSame checks that the lists and the child node are new instances and not shared
            // references.
            Assert.NotSame(source.Items, clone.Items);
            Assert.NotSame(source.Child, clone.Child);
            Assert.NotSame(source.Child.Items, clone.Child.Items);
            // A null source is expected to return null rather than throw.
            Assert.Null(((Node)null).DeepClone());
            Assert.Throws<ArgumentException>(() => new Plain().DeepClone());
        }

        [Fact]
        public void GetValue_TakesEachRouteAndFallsBack()
        {
            Assert.Equal(5L, 5.GetValue<long>());
            Assert.Equal(12, "12".GetValue<int>());
            Assert.Equal(9, 9L.GetValue<int?>());
            Assert.Equal(-1, "abc".GetValue(-1));
            Assert.Equal(-1, ((object)null).GetValue(-1));
            // Unlike GetValue with a fallback, a failed GetConvertedValue is expected to give the
            // target type's default, which is 0 for int.
            Assert.Equal(0, "abc".GetConvertedValue(typeof(int)));
            Assert.Equal(12, "12".GetConvertedValue(typeof(int)));
        }

        [Fact]
        public void TryGetValue_SaysWhetherItConverted()
        {
            Assert.True("17".TryGetValue(out int parsed));
            Assert.Equal(17, parsed);
            Assert.False("x17".TryGetValue(out int failed));
            Assert.Equal(0, failed);
            // Null is expected to count as a successful conversion to a reference type and to
            // yield null.
            Assert.True(((object)null).TryGetValue(out string missing));
            Assert.Null(missing);
        }

        [Fact]
        public void GetDefaultValue_GivesDefaultOfType()
        {
            Assert.Equal(0, typeof(int).GetDefaultValue());
            Assert.Null(typeof(string).GetDefaultValue());
        }

        [Fact]
        public void Construct_CopiesBaseProperties()
        {
            var employee = new Person { Name = "Ann", Age = 30 }.Construct<Person, Employee>();
            Assert.Equal("Ann", employee.Name);
            Assert.Equal(30, employee.Age);
            // Badge has no counterpart on Person, so nothing is copied into it.
            Assert.Null(employee.Badge);
        }

        [Fact]
        public void GetProperty_NamesTheSelectedProperty()
        {
            Assert.Equal("Name", ObjectExtensions.GetProperty<Person>(p => p.Name).Name);
            Assert.Equal("Age", ObjectExtensions.GetProperty<Person>(p => p.Age).Name);
            // A body that adds to a member instead of just reading it is expected to raise
            // ArgumentException, while a method call raises ArgumentOutOfRangeException.
            Assert.Throws<ArgumentException>(() => ObjectExtensions.GetProperty<Person>(p => p.Age + 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => ObjectExtensions.GetProperty<Person>(p => p.ToString()));
        }
    }
}
