/*
 * Exercises ObjectContainerBase through TestContainer, whose scan covers only this test assembly.
 * With auto-registration on, the test checks a service is injected directly, through the IC<T>
 * late lookup, and as a list of every implementation. With it off, the test registers by hand to
 * check that a second implementation of a [SingletonService] interface and a lookup of an
 * unregistered interface both throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Seldavio.Toolbox.IOC;
using Xunit;

namespace Seldavio.Tests.Toolbox
{
    public interface IGreeter { string Greet(); }
    public interface IGreetingPart { string Part { get; } }
    public interface IGreetingUser { string UseAll(); }

    [AutoRegister] public sealed class Greeter : IGreeter { public string Greet() => "Hej"; }
    [AutoRegister] public sealed class FirstPart : IGreetingPart { public string Part => "a"; }
    [AutoRegister] public sealed class SecondPart : IGreetingPart { public string Part => "b"; }

    [AutoRegister]
    public sealed class GreetingUser : IGreetingUser
    {
        private readonly IGreeter greeter;
        private readonly IC<IGreeter> lateGreeter;
        private readonly IReadOnlyList<IGreetingPart> parts;

        public GreetingUser(IGreeter greeter, IC<IGreeter> lateGreeter, IReadOnlyList<IGreetingPart> parts)
        {
            this.greeter = greeter;
            this.lateGreeter = lateGreeter;
            this.parts = parts;
        }

        /// <summary>
        /// Yields "HejHejab": "Hej" from the direct instance, "Hej" from the late lookup, then the
        /// parts. The parts are sorted so the result does not depend on the order the container
        /// lists them in.
        /// </summary>
        public string UseAll() => greeter.Greet() + lateGreeter.Instance.Greet() + string.Concat(parts.Select(x => x.Part).OrderBy(x => x));
    }

    [SingletonService] public interface IOnlyOne { }
    public sealed class OnlyOneA : IOnlyOne { }
    public sealed class OnlyOneB : IOnlyOne { }

    public sealed class TestContainer : ObjectContainerBase
    {
        /// <summary>
        /// With false, no [AutoRegister] class is registered, which MissingServiceCannotBeResolved
        /// relies on.
        /// </summary>
        public TestContainer(bool resolveAutoRegister) : base(resolveAutoRegister, new[] { typeof(TestContainer).Assembly }) { }
    }

    public class ObjectContainerTests
    {
        [Fact]
        public void AutoRegisteredServicesAreInjectedAsInstanceLateLookupAndList()
        {
            using var container = new TestContainer(true);
            Assert.Equal("HejHejab", container.Get<IGreetingUser>().UseAll());
            // The late lookup must hand out the same instance as Get, not a second one.
            Assert.Same(container.Get<IGreeter>(), container.GetContainer<IGreeter>().Instance);
            Assert.Equal(2, container.GetAll<IGreetingPart>().Count);
        }

        [Fact]
        public void SecondServiceForSingletonInterfaceIsRefused()
        {
            using var container = new TestContainer(false);
            container.Register<OnlyOneA>();
            // xUnit's Assert.Throws<Exception> requires exactly System.Exception, so a derived
            // exception type would fail the test.
            Assert.Throws<Exception>(() => container.Register<OnlyOneB>());
        }

        [Fact]
        public void MissingServiceCannotBeResolved()
        {
            using var container = new TestContainer(false);
            Assert.Throws<Exception>(() => container.Get<IGreeter>());
        }
    }
}
