/*
 * Checks three helpers: StringProvider falling back to the key itself, FloatFormatter parsing
 * either decimal separator and formatting with a given format, and ListDescriptor finding the
 * index of a stored UInt16 value.
 */
using System;
using CommonNamespace;
using Xunit;

namespace TalreVel.Tests
{
    public class CommonTests
    {
        [Fact]
        public void GetString_ReturnsTheTextOfAKnownKeyAndTheKeyOfAnUnknownOne()
        {
            Assert.Equal("Ошибка", StringProvider.GetString("MessageBoxes_Error"));
            Assert.Equal("NoSuchKey_123", StringProvider.GetString("NoSuchKey_123"));
        }

        [Fact]
        public void FloatFormatter_ReadsBothSeparatorsWritesTheFormatAndThrowsOnBadText()
        {
            // The comma text and the point text below both parse, so the separator accepted does
            // not depend on the current culture.
            Assert.Equal(12.5, FloatFormatter.GetD("12,5"));
            Assert.Equal(12.5f, FloatFormatter.Get("12.5"));
            // The expected text is formatted with the current culture, so SetD must use that
            // culture too.
            Assert.Equal(1.5.ToString("F3"), FloatFormatter.SetD(1.5, "F3"));
            Assert.Throws<FormatException>(() => FloatFormatter.Get("12a"));
        }

        [Fact]
        public void ListDescriptor_FindsAStoredUShortAndGivesItsDisplayText()
        {
            ListDescriptor l = new ListDescriptor();
            l.Add((UInt16)3, "three");
            l.Add((UInt16)7, "seven");
            // Values are compared as UInt16, so the cast in Find must match the type stored by
            // Add.
            int i = l.Find((UInt16)7);
            Assert.Equal(1, i);
            Assert.Equal("seven", l.GetValueDisplay(i));
            // A value never added gives -1, not an exception.
            Assert.Equal(-1, l.Find((UInt16)9));
        }
    }
}
