using Timeline;
using Xunit;

namespace Timeline.Tests
{
    public class ZoomCalculatorTests
    {
        private const int Digits = 9;

        private static void AssertView(double expectedStart, double expectedSpan, double start, double span)
        {
            Assert.Equal(expectedStart, start, Digits);
            Assert.Equal(expectedSpan, span, Digits);
        }

        [Theory]
        [InlineData(0, 0, 20)]      // anchor at the start: the start stays
        [InlineData(4, -4, 20)]     // anchor inside: it keeps its 40%
        [InlineData(10, -10, 20)]   // anchor at the end: the end stays
        public void ZoomByFactorKeepsTheAnchor(double anchor, double expectedStart, double expectedSpan)
        {
            var calculator = new ZoomCalculator();
            calculator.PrepareZoom(0, 10, anchor);

            Assert.True(calculator.ZoomByFactor(2, out double start, out double span));
            AssertView(expectedStart, expectedSpan, start, span);
        }

        [Theory]
        [InlineData(0, 0, 9)]
        [InlineData(4, 1, 7.5)]
        [InlineData(10, 1, 9)]
        public void ZoomByViewStartDiffKeepsTheAnchor(double anchor, double expectedStart, double expectedSpan)
        {
            var calculator = new ZoomCalculator();
            calculator.PrepareZoom(0, 10, anchor);

            Assert.True(calculator.ZoomByViewStartDiff(1, out double start, out double span));
            AssertView(expectedStart, expectedSpan, start, span);
        }

        [Theory]
        [InlineData(0, 0, 13)]
        [InlineData(4, -2, 15)]
        [InlineData(10, -3, 13)]
        public void ZoomByViewEndDiffKeepsTheAnchor(double anchor, double expectedStart, double expectedSpan)
        {
            var calculator = new ZoomCalculator();
            calculator.PrepareZoom(0, 10, anchor);

            Assert.True(calculator.ZoomByViewEndDiff(3, out double start, out double span));
            AssertView(expectedStart, expectedSpan, start, span);
        }

        [Fact]
        public void CalcLogViewportSizeDiffScalesByTheZoomLevelAndClamps()
        {
            // Range 100 and span 20 sit two halvings down, so a diff of 5 counts 1 / 1.3^2.
            Assert.Equal(5 / 1.69, ZoomCalculator.CalcLogViewportSizeDiff(20, 5, 100, 1, 100), Digits);
            // A large diff stops at the maximum viewport: 30 - 20.
            Assert.Equal(10, ZoomCalculator.CalcLogViewportSizeDiff(20, 1000, 100, 1, 30), Digits);
        }

        [Fact]
        public void ARangeOvershootIsTrimmed()
        {
            var calculator = new ZoomCalculator(0, 100);
            calculator.AutoAdjustMode = false;
            calculator.PrepareZoom(0, 10, 4);

            // -4..16 loses the part before 0.
            Assert.True(calculator.ZoomByFactor(2, out double start, out double span));
            AssertView(0, 16, start, span);

            // 6..21 loses the part past 20; the start stays.
            calculator = new ZoomCalculator(0, 20);
            calculator.PrepareZoom(10, 5, 12);
            Assert.True(calculator.ZoomByViewEndDiff(6, out start, out span));
            AssertView(6, 14, start, span);
        }

        [Fact]
        public void TheMinimumSpanIsReachedByTheRetryOrRefused()
        {
            var calculator = new ZoomCalculator(minViewSpan: 5);
            calculator.PrepareZoom(0, 10, 4);

            Assert.True(calculator.ZoomByFactor(0.2, out double start, out double span));
            AssertView(2, 5, start, span);
            Assert.True(calculator.ZoomByViewStartDiff(3, out start, out span));
            AssertView(2, 5, start, span);

            calculator.AutoAdjustMode = false;
            Assert.False(calculator.ZoomByFactor(0.2, out start, out span));
        }

        [Fact]
        public void AForcedAnchorRefusesAnOvershootOrRetriesOntoTheLimit()
        {
            var calculator = new ZoomCalculator(0, 100);
            calculator.PrepareZoom(2, 10, 6, true);

            // The retry lands on the range start with the anchor still at 40%: 0..15.
            Assert.True(calculator.ZoomByFactor(2, out double start, out double span));
            AssertView(0, 15, start, span);
            // A start or end diff that pushes the start past 0 lands on the same view.
            Assert.True(calculator.ZoomByViewStartDiff(-4, out start, out span));
            AssertView(0, 15, start, span);
            Assert.True(calculator.ZoomByViewEndDiff(6, out start, out span));
            AssertView(0, 15, start, span);

            calculator.AutoAdjustMode = false;
            Assert.False(calculator.ZoomByFactor(2, out start, out span));

            // An edge anchor has no rates, so its retry gives NaN and is refused.
            calculator = new ZoomCalculator(0, 15);
            calculator.PrepareZoom(0, 10, 0, true);
            Assert.False(calculator.ZoomByFactor(2, out start, out span));
        }
    }
}
