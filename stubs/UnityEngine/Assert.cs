// Stand-in for Unity's UnityEngine.Assertions (engine not available here): failures throw.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    public static class Assert
    {
        static void Fail(string what, string message) { throw new AssertionException("Assertion failure. " + what, message); }

        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
        public static void IsNull(object value, string message = null)
        {
            if (value is Object o ? o != null : value != null) Fail("Value was not Null", message);
        }
        public static void IsNotNull(object value, string message = null)
        {
            if (value is Object o ? o == null : value == null) Fail("Value was Null", message);
        }
        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " == " + actual, message);
        }
        public static void AreNotEqual<T>(T expected, T actual, string message = null)
        {
            if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal. Expected: " + expected + " != " + actual, message);
        }
    }
}
