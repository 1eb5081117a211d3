/*
 * Five note-carrying attributes, each allowed any number of times on any target and keeping its
 * note in a read-only property. FixLater is a static class whose methods have empty bodies, except
 * Get. Their only effect is the record they leave in the code, which reflection can read back from
 * the attributes.
 */
using System;

namespace Seldavio.Toolbox.WorkInProgress
{
    // Markeringar för kod som ska ses över; de gör ingenting när programmet körs.

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class FixLaterAttribute : Attribute
    {
        public FixLaterAttribute(string note) { Note = note; }
        public string Note { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class RefactorNoteAttribute : Attribute
    {
        public RefactorNoteAttribute(string note) { Note = note; }
        public string Note { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ReuseAttribute : Attribute
    {
        /// <summary>
        /// The only marker whose note may be left out; it then stays null.
        /// </summary>
        public ReuseAttribute(string? note = null) { Note = note; }
        public string? Note { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class SimplifyAttribute : Attribute
    {
        public SimplifyAttribute(string note) { Note = note; }
        public string Note { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class RemoveAttribute : Attribute
    {
        public RemoveAttribute(string note) { Note = note; }
        public string Note { get; }
    }

    public static class FixLater
    {
        public static void Do(string note = "") { }

        public static void Question(string note) { }

        public static void Optimze(string? note = null) { }

        /// <summary>
        /// Returns its argument unchanged, so it can wrap any expression without altering its
        /// value.
        /// </summary>
        public static T Get<T>(T value, string? note = null) => value;
    }
}
