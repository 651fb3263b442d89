/*
 * Computes zoomed view windows that hold an anchor time in place while respecting a start
 * boundary, an end boundary and a minimum span. A caller sets the limits, calls PrepareZoom with
 * the current view and anchor, and then asks ZoomByFactor, ZoomByViewStartDiff or
 * ZoomByViewEndDiff for a proposed start and span. Each of these works from the prepared view, so
 * repeated calls do not accumulate. Every proposal passes through ApplyBoundaries, and with
 * AutoAdjustMode on, a violation triggers one recomputation that lands on the broken limit.
 * CalcLogViewportSizeDiff is a separate static helper.
 */
using System;
using System.Linq;

namespace Timeline
{
    /// <summary>
    /// 缩放计算器
    /// </summary>
    public class ZoomCalculator
    {
        /// <summary>
        /// 维度值相对于视图大小的差值
        /// </summary>
        public static double CalcLogViewportSizeDiff(double viewportSpan, double diffValue, double rangeMaximum, double minViewport, double maxViewport)
        {
            // 相对初始状态缩放比例
            double viewportSize = viewportSpan;
            // Turns a requested size change into a damped one. The change is applied in steps
            // bounded by a power-of-two band of rangeMaximum, and each step is scaled by a ratio
            // that grows by 1.3 per doubling. The result is clamped to [minViewport, maxViewport]
            // and returned as a difference from viewportSpan. Example: span 20, diff 10, maximum
            // 100. The band becomes 25 with ratio 1/1.69, so a step of 5 adds about 2.96. The band
            // then doubles to 50 with ratio 1/1.3, so the remaining 5 adds about 3.85, and about
            // 6.8 is returned.
            double size = rangeMaximum;
            double ratio = 1;
            // 处理掉最小值为0的情况
            while (size / 2 > viewportSpan)
            {
                // Halving stops once half the band is no more than viewportSpan. A rangeMaximum at
                // or below twice viewportSpan leaves the band and the ratio unchanged.
                size = size / 2;
                ratio /= 1.3;
            }


            // 处理指定的差异值
            while (Math.Abs(diffValue) > 0.01
                && viewportSize >= minViewport && viewportSize <= maxViewport)
            {
                // 算出两次二分!!! 的剩余值
                double tempVal = diffValue > 0 ? size - viewportSize : size / 2 - viewportSize;
                // 加这个剩余值
                viewportSize += Math.Abs(diffValue) < Math.Abs(tempVal) ? diffValue * ratio : tempVal * ratio;
                // 剩余差异值相应减少这个剩余值
                diffValue -= Math.Abs(diffValue) < Math.Abs(tempVal) ? diffValue : tempVal;

                // Each step is capped at the distance to the band edge: size when growing, size/2
                // when shrinking. The band then moves up (doubling size, ratio times 1.3) while
                // diff stays positive, and down otherwise. Once the band is at or below
                // minViewport it stops moving.
                if (size > minViewport)
                {
                    // 如果剩余的差异值变大了，意味着不完全是二分！所以给ratio一个模糊值
                    ratio = diffValue > 0 ? ratio * 1.3 : ratio / 1.3;
                    size = diffValue > 0 ? size * 2 : size / 2;
                }

            }

            // 得到要求的差异值之后，应该没有超出逻辑上的最大范围，round一下
            viewportSize = Math.Min(maxViewport, Math.Max(minViewport, viewportSize));

            // 将超出逻辑的差异值应用实际视图，做超出边界判断，并且返回可应用的差异值
            return viewportSize - viewportSpan;
        }


        /// <summary>
        /// Outcome of ApplyBoundaries: the limit that a proposed view broke. The checks run in the
        /// order start, end, minimum span, and the public zoom methods use the outcome to pick
        /// their recomputation.
        /// </summary>
        enum BoundaryViolation
        {
            None,
            MinViewSpan,
            RangeStart,
            RangeEnd

        }


        /// <summary>
        /// Tolerance for treating an anchor distance as zero and for snapping a view onto a
        /// boundary it overshoots by a rounding-sized amount.
        /// </summary>
        const double EPSILON = 2.220446049250313e-13;
        double _rangeStart;
        double _rangeEnd;
        double _minViewSpan;
        /// <summary>
        /// Anchor distance from the view start divided by its distance to the view end.
        /// </summary>
        double _aspectRatio;
        /// <summary>
        /// The anchor's distances from the prepared view start and to the prepared view end. A
        /// value at or under EPSILON selects the edge-anchor branches of the zoom methods.
        /// </summary>
        double _leftAspect, _rightAspect;
        /// <summary>
        /// When true, ApplyBoundaries reports an overshoot instead of trimming the view.
        /// </summary>
        bool _bForceKeepAnchor;

        #region Public Propertys
        /// <summary>
        /// 表示是否自动调整，默认为true
        /// </summary>
        public bool AutoAdjustMode { get; set; }

        /// <summary>
        /// 缩放操作的视图起点值
        /// </summary>
        public double PreViewStartValue { get; private set; }
        /// <summary>
        /// 缩放操作的视图范围值
        /// </summary>
        public double PreViewSpan { get; private set; }
        /// <summary>
        /// 缩放操作的缩放锚点值
        /// </summary>
        public double ZoomingAnchor { get; private set; }
        /// <summary>
        /// 开始比率
        /// </summary>
        public double StartAspectRate { get; private set; }
        /// <summary>
        /// 结束比率
        /// </summary>
        public double EndAspectRate { get; private set; }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="rangeStart">视图范围的边界起点值</param>
        /// <param name="rangeEnd">视图范围的边界终点值</param>
        /// <param name="minViewSpan">视图范围的边界范围值</param>
        public ZoomCalculator(double rangeStart = double.NegativeInfinity, double rangeEnd = double.PositiveInfinity, double minViewSpan = 0)
        {
            this.StartAspectRate = double.NaN;
            this.EndAspectRate = double.NaN;
            this.AutoAdjustMode = true;
            // 设置边界信息
            SetBoundaries(rangeStart, rangeEnd, minViewSpan);
        }

        void CalculateZoomingProperties()
        {   // 左比例代表锚点左视图的比例，右比例代表锚点右视图的比例
            _leftAspect = ZoomingAnchor - PreViewStartValue;
            _rightAspect = PreViewStartValue + PreViewSpan - ZoomingAnchor;
            _aspectRatio = _leftAspect / _rightAspect;

            // 等于0意味着会导致分母0，所以需要特殊处理
            if (DoubleUtil.LessThanOrClose(_leftAspect, EPSILON) || DoubleUtil.LessThanOrClose(_rightAspect, EPSILON))
            {
                // An anchor on an edge would make the rates divide by zero, so both stay NaN and
                // the zoom methods take their edge branches.
                StartAspectRate = double.NaN;
                EndAspectRate = double.NaN;
            }
            else
            {
                // 开始和结束比率，用来计算，如果起点或者终点变动的情况下，终点或者起点的变动值，用来确保锚点不变
                StartAspectRate = 1 / (1 + _aspectRatio);
                // StartAspectRate works out to right/(left+right) and EndAspectRate to
                // left/(left+right). Example: view 0 to 100 with anchor 25 gives 0.75 and 0.25.
                EndAspectRate = 1 / (1 + 1 / _aspectRatio);
            }
        }

        /// <summary>
        /// 设置视图的边界
        /// </summary>
        /// <param name="startBoundary"></param>
        /// <param name="endBoundary"></param>
        /// <param name="minTimespan"></param>
        public void SetBoundaries(
            double startBoundary = double.NegativeInfinity,
            double endBoundary = double.PositiveInfinity,
            double minTimespan = 0)
        {
            _rangeStart = startBoundary;
            _rangeEnd = endBoundary;
            _minViewSpan = minTimespan;
        }
        /// <summary>
        /// 在做缩放操作之前，需要做的准备
        /// </summary>
        public void PrepareZoom(
            double viewStartValue,
            double viewSpan,
            double zoomingAnchor,
            bool bForceKeepAnchor = false)
        {
            PreViewStartValue = viewStartValue;
            PreViewSpan = viewSpan;
            ZoomingAnchor = zoomingAnchor;
            _bForceKeepAnchor = bForceKeepAnchor;
            // Must follow the assignments above, because it reads them.
            CalculateZoomingProperties();
        }
        /// <summary>
        /// 调整起点值和范围值，使得与当前设置的边界值没有冲突
        /// </summary>
        BoundaryViolation ApplyBoundaries(ref double viewStart, ref double viewSpan, bool bForceKeepAnchor)
        {
            // Unforced example with range 0 to 100: start -25 and span 200 become start 0 and span
            // 175, keeping the end. The end, 175, is then cut back to 100, leaving start 0 and
            // span 100.
            if (viewStart < _rangeStart)
            {
                // 离减小起点值会越界，余量非常非常小，所以只需要和边界起点做相等比较
                if (DoubleUtil.LessThanOrClose(_rangeStart - viewStart, EPSILON))
                {
                    viewStart = _rangeStart;
                }
                else
                {
                    // Returns before touching the values, so the caller receives the untrimmed
                    // view together with the violation.
                    if (bForceKeepAnchor) return BoundaryViolation.RangeStart;

                    // 计算超出的大小，由于起点比较超出范围，意味着这个次范围变小，起点右移
                    viewSpan = viewSpan - (_rangeStart - viewStart);
                    viewStart = _rangeStart;
                }
            }

            if (viewStart + viewSpan > _rangeEnd)
            {
                // 离增大终点值会越界，余量非常非常小，所以只需要和边界终点做相等比较
                if (DoubleUtil.LessThanOrClose(viewStart + viewSpan - _rangeEnd, EPSILON))
                {
                    viewSpan = _rangeEnd - viewStart;
                }
                else
                {
                    if (bForceKeepAnchor) return BoundaryViolation.RangeEnd;

                    // Keeps the start and shortens the span so that the end lands on _rangeEnd.
                    viewSpan = viewSpan - (viewStart + viewSpan - _rangeEnd);
                    viewStart = _rangeEnd - viewSpan;
                }
            }

            // A shortfall of more than EPSILON below the minimum is reported in both modes. A
            // smaller shortfall is raised to the minimum below.
            if (DoubleUtil.LessThan(viewSpan - _minViewSpan, -EPSILON))
            {
                return BoundaryViolation.MinViewSpan;
            }

            // 保证视图起始是大于最小值
            viewSpan = Math.Max(_minViewSpan, viewSpan);
            // 保证视图起始值在边界范围起始值和（边界范围终点 - 视图范围）之间
            viewStart = Math.Max(_rangeStart, Math.Min(viewStart, _rangeEnd - viewSpan));

            return BoundaryViolation.None; // 视图起点，视图范围，没有超出边界，所以直接返回
        }

        /// <summary>
        /// 检验结果是否超出边界
        /// </summary>
        bool ValidateResult(double zoomedViewStart, double zoomedViewSpan, BoundaryViolation violation)
        {
            // True only when no violation remains and neither output is NaN.
            bool isValid = violation == BoundaryViolation.None;
            if (isValid)
            {
                // 如果不在边界之内，肯定是无效的
                if (double.IsNaN(zoomedViewStart) || double.IsNaN(zoomedViewSpan))
                {
                    isValid = false;
                }
            }
            return isValid;
        }

        #region 内部展开

        /// <summary>
        /// 按比例缩放
        /// </summary>
        BoundaryViolation ZoomByFactorCore(double factor, out double zoomedViewStart, out double zoomedViewSpan)
        {
            if (DoubleUtil.LessThanOrClose(_leftAspect, EPSILON))
            {   // 锚点为视图起点 （比较0，有近似边界）
                zoomedViewSpan = PreViewSpan * factor;  // 终点会按比例变化
                // 锚点为视图起点情况下，起点的“锚点不变”保证
                zoomedViewStart = PreViewStartValue;
            }
            else if (DoubleUtil.LessThanOrClose(_rightAspect, EPSILON))  // 比较0，有近似边界
            {   // 锚点为视图终点
                zoomedViewSpan = PreViewSpan * factor;  // 起点会按比例变化
                // 锚点为视图终点情况下，终点的“保证锚点不变”的改变位移
                zoomedViewStart = PreViewStartValue - (zoomedViewSpan - PreViewSpan); // the end stays where it is
            }
            else
            {   // 锚点为视图中间
                // Moving the start by the growth times EndAspectRate keeps the anchor fixed.
                // Example: view 0 to 100, anchor 25 and factor 2 give span 200 and start -25, and
                // -25 + 0.25 × 200 = 25.
                zoomedViewSpan = PreViewSpan * factor;

                // 锚点为视图中间, 起点的“保证锚点不变”的改变位移，当 放大（1.05） 的时候，要让起点往左边多移，缩小的时候，起点往右移少。
                zoomedViewStart = PreViewStartValue - ((zoomedViewSpan - PreViewSpan) * EndAspectRate);
            }

            return ApplyBoundaries(ref zoomedViewStart, ref zoomedViewSpan, _bForceKeepAnchor);
        }
        /// <summary>
        /// 按指定比例缩放
        /// </summary>
        /// <param name="factor">比例</param>
        /// <param name="zoomedViewStart">预计缩放后的视图起始点</param>
        /// <param name="zoomedViewSpan">预计缩放后的视图范围</param>
        /// <returns>true 不超出边界，false 超出边界</returns>
        public bool ZoomByFactor(double factor, out double zoomedViewStart, out double zoomedViewSpan)
        {
            var result = ZoomByFactorCore(factor, out zoomedViewStart, out zoomedViewSpan);

            // With AutoAdjustMode off, any violation returns false with the first pass's outputs.
            if (result != BoundaryViolation.None && AutoAdjustMode)
            {
                // 根据超界情况，重定义一些比例，然后再调用（只要不越界，不可能处理一个循环？）
                switch (result)
                {
                    case BoundaryViolation.MinViewSpan:
                        // Makes the new span exactly the minimum.
                        factor = _minViewSpan / PreViewSpan;
                        break;
                    case BoundaryViolation.RangeStart:
                        // Solves PreViewStartValue − PreViewSpan × (factor − 1) × EndAspectRate =
                        // _rangeStart. Example: start 10, span 100, anchor 35 and range start 0
                        // give factor 1.4, span 140 and start 0.
                        factor = (PreViewStartValue - _rangeStart) / (EndAspectRate * PreViewSpan) + 1;
                        break;
                    case BoundaryViolation.RangeEnd:
                        // Makes the end land on _rangeEnd. Example: view 0 to 100, anchor 25 and
                        // range end 130 give factor 1.4, start -10 and span 140.
                        factor = (_rangeEnd - PreViewStartValue - PreViewSpan * EndAspectRate) / (PreViewSpan * (1 - EndAspectRate));
                        break;
                }
                // There is only one retry. If the new view breaks another limit, that violation
                // stands and false is returned.
                result = ZoomByFactorCore(factor, out zoomedViewStart, out zoomedViewSpan); // 重新计算
            }

            return ValidateResult(zoomedViewStart, zoomedViewSpan, result);
        }

        /// <summary>
        /// 内部，按视图起始值变更
        /// </summary>
        BoundaryViolation ZoomByViewStartDiffCore(double diff, out double zoomedViewStart, out double zoomedViewSpan)
        {
            if (DoubleUtil.LessThanOrClose(_leftAspect, EPSILON))
            {   // 锚点在视图起点处
                zoomedViewStart = PreViewStartValue; // 锚点不动
                // With the anchor at the start, the start holds and the end moves by -diff
                // instead.
                zoomedViewSpan = PreViewSpan - diff;    // 终点也因锚点而动
            }
            else if (DoubleUtil.LessThanOrClose(_rightAspect, EPSILON))
            {  // 锚点在视图终点处
                zoomedViewStart = PreViewStartValue + diff;
                zoomedViewSpan = PreViewSpan - diff;
            }
            else
            {
                // The span shrinks by diff / EndAspectRate, so the end moves by -diff × (1 −
                // EndAspectRate) / EndAspectRate while the anchor stays. Example: view 0 to 100,
                // anchor 25 and diff 5 give start 5, span 80 and end 85.
                zoomedViewStart = PreViewStartValue + diff;
                // 根据起点小的比例，算出终点值的变化，否则起始值能变，终点值不能变
                zoomedViewSpan = PreViewSpan - diff / EndAspectRate;
            }

            return ApplyBoundaries(ref zoomedViewStart, ref zoomedViewSpan, _bForceKeepAnchor);
        }
        /// <summary>
        /// 按视图起始值的差异变化
        /// </summary>
        /// <param name="diff"></param>
        /// <param name="zoomedViewStart"></param>
        /// <param name="zoomedViewSpan"></param>
        /// <returns></returns>
        public bool ZoomByViewStartDiff(double diff, out double zoomedViewStart, out double zoomedViewSpan)
        {
            var result = ZoomByViewStartDiffCore(diff, out zoomedViewStart, out zoomedViewSpan);

            if (result != BoundaryViolation.None && AutoAdjustMode)
            {
                switch (result)
                {
                    case BoundaryViolation.MinViewSpan:
                        // For a middle anchor, scaling by EndAspectRate shrinks the span to
                        // exactly the minimum. At an edge the rate is NaN, and the unscaled diff
                        // does the same.
                        diff = PreViewSpan - _minViewSpan;
                        if (!double.IsNaN(EndAspectRate)) diff *= EndAspectRate;
                        break;
                    case BoundaryViolation.RangeStart:
                        // The start moves by exactly diff.
                        diff = _rangeStart - PreViewStartValue;
                        break;
                    // Example: view 0 to 100, anchor 25 and range end 90 give a diff of about
                    // 3.33, with span 86.67 and end 90.
                    case BoundaryViolation.RangeEnd:
                        // The end moves by -diff * (1 - EndAspectRate) / EndAspectRate.
                        diff = (PreViewStartValue + PreViewSpan - _rangeEnd) * EndAspectRate / (1 - EndAspectRate);
                        break;
                }
                result = ZoomByViewStartDiffCore(diff, out zoomedViewStart, out zoomedViewSpan);
            }

            return ValidateResult(zoomedViewStart, zoomedViewSpan, result);
        }

        /// <summary>
        /// 内部，按视图终点值变更
        /// </summary>
        BoundaryViolation ZoomByViewEndDiffCore(double diff, out double zoomedViewStart, out double zoomedViewSpan)
        {
            if (DoubleUtil.LessThanOrClose(_leftAspect, EPSILON))
            {   // 起点为不动点
                zoomedViewStart = PreViewStartValue;
                zoomedViewSpan = PreViewSpan + diff; // 终点会变
            }
            else if (DoubleUtil.LessThanOrClose(_rightAspect, EPSILON))
            {  // 终点为不动点
                zoomedViewStart = PreViewStartValue - diff; // 起点也会变
                zoomedViewSpan = PreViewSpan + diff;
            }
            else
            {
                // For a middle anchor the start moves by -diff × left/right and the span grows by
                // diff / StartAspectRate, so the end moves by exactly diff. Example: view 0 to
                // 100, anchor 25 and diff 15 give start -5, span 120 and end 115, with the anchor
                // still at 25.
                zoomedViewStart = PreViewStartValue - diff * _aspectRatio; // 起点也会变
                // 根据起点小的比例，算出终点值的变化
                zoomedViewSpan = PreViewSpan + diff / StartAspectRate;
            }

            return ApplyBoundaries(ref zoomedViewStart, ref zoomedViewSpan, _bForceKeepAnchor);
        }
        /// <summary>
        /// 按视图终点值的差异变化
        /// </summary>
        /// <param name="diff"></param>
        /// <param name="zoomedViewStart"></param>
        /// <param name="zoomedViewSpan"></param>
        /// <returns></returns>
        public bool ZoomByViewEndDiff(double diff, out double zoomedViewStart, out double zoomedViewSpan)
        {
            var result = ZoomByViewEndDiffCore(diff, out zoomedViewStart, out zoomedViewSpan);

            if (result != BoundaryViolation.None && AutoAdjustMode)
            {
                switch (result)
                {
                    case BoundaryViolation.MinViewSpan:
                        // Scaling by StartAspectRate makes the span exactly the minimum. With NaN
                        // rates the unscaled diff does the same.
                        diff = _minViewSpan - PreViewSpan;
                        if (!double.IsNaN(StartAspectRate)) diff *= StartAspectRate;
                        break;
                    case BoundaryViolation.RangeStart:
                        // The start moves by -diff * EndAspectRate / StartAspectRate.
                        diff = (PreViewStartValue - _rangeStart) * StartAspectRate / EndAspectRate;
                        break;
                    case BoundaryViolation.RangeEnd:
                        // The end moves by exactly diff.
                        diff = _rangeEnd - PreViewStartValue - PreViewSpan;
                        break;
                }
                result = ZoomByViewEndDiffCore(diff, out zoomedViewStart, out zoomedViewSpan);
            }

            return ValidateResult(zoomedViewStart, zoomedViewSpan, result);
        }

        #endregion
    }
}
