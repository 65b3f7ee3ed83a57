using Avalonia.Animation.Easings;
using System;
using System.Numerics;

namespace LorriNex.Core.UI.Models
{
    /// <summary>
    /// Cubic Bezier easing from (0,0) to (1,1) with control points P1 and P2, held in polynomial
    /// form per axis.
    /// </summary>
    public class CubicBezier
    {
        // 베지어 곡선에 대한 다항식 계수 선언
        private readonly double _cx, _bx, _ax, _cy, _by, _ay;

        // 잘못된 부분의 기댓값 정도를 약리값으로 정의
        private const double Epsilon = 1e-6;

        // 생성자
        public CubicBezier(double p1X, double p1Y, double p2X, double p2Y)
        {
            // For the curve used below (0.7, 0.3, 0.3, 0.7): cx = 2.1, bx = -3.3, ax = 2.2. Their
            // sum is 1, so x(1) = 1.
            _cx = 3.0 * p1X;
            _bx = 3.0 * (p2X - p1X) - _cx;
            _ax = 1.0 - _cx - _bx;

            // Same curve: cy = 0.9, by = 0.3, ay = -0.2. These also sum to 1, so y(1) = 1.
            _cy = 3.0 * p1Y;
            _by = 3.0 * (p2Y - p1Y) - _cy;
            _ay = 1.0 - _cy - _by;
        }

        // x에 대한 다항식 식을 계수화
        private double SampleCurveX(double x)
        {
            return ((_ax * x + _bx) * x + _cx) * x;
        }

        // y에 대한 다항식 식을 계수화
        private double SampleCurveY(double y)
        {
            return ((_ay * y + _by) * y + _cy) * y;
        }

        // X를 기준으로 미분한 값을 선언
        private double SampleCurveDerivativeX(double x)
        {
            return (3.0 * _ax * x + 2.0 * _bx) * x + _cx;
        }

        // 파라미터 x를 구함
        private double SolveCurveX(double x)
        {
            // Newton's method starts at t = x. It is good enough when the control points lie near
            // the diagonal.
            var t2 = x;

            // 최대 8번 반복하여 베지어 곡선을 해석
            for (var i = 0; i < 8; i++)
            {
                // 현재 추정한 t2에 대한 곡선의 x값
                var x2 = SampleCurveX(t2) - x;

                // 현재 추정한 값의 오차가 Epsilon -> float 값의 미세한 부분
                // 이보다 값이 작을 경우 현재 추정한 값이 정확하다고 판단하고 t2를 반환
                if (Math.Abs(x2) < Epsilon) return t2; // Solution found.

                // 현재 추정한 값에 대한 Derivative X를 구함(기울기)
                var dx2 = SampleCurveDerivativeX(t2);

                // 현재 기울기가 Epsilon보다 작을 경우 break
                if (Math.Abs(dx2) < Epsilon) break; // Cannot further improve solution. Exit loop.

                // 해를 구하기 위해서 Newton-Raphson method 를 사용함
                // 계산한 x2와 기울기 dx2를 t2에서 뺀다 = 개선된 t2
                t2 -= x2 / dx2;
            }

            // 뉴턴 랩슨 방식으로 해를 구한 뒤, t2 = x 일 때의 해를 구함

            // 해 범위 0.0 ~ 1.0
            var lowerBoundX = 0.0;
            // If Newton does not converge in 8 steps, bisection restarts from t = x on [0, 1].
            // Inputs outside that range are clamped.
            var upperBoundX = 1.0;

            // 피리미터 x를 초기화
            t2 = x;

            // 만약 파라미터가 범위를 넘어설 경우
            if (t2 < lowerBoundX) return lowerBoundX;

            if (t2 > upperBoundX) return upperBoundX;

            // 이분법을 이용해 해를 구함
            while (lowerBoundX < upperBoundX)
            {
                // Sample current inflection on the currently solved curve
                var x2 = SampleCurveX(t2);

                // Check if solution is close enough
                if (Math.Abs(x2 - x) < Epsilon) return t2;

                // Redefine bounds for further binary searching, as we know that 
                // no values outside of lower/upper bound could possibly match.
                if (x > x2)
                    lowerBoundX = t2;
                else
                    upperBoundX = t2;

                // Each step halves the interval, so about 20 halvings reach Epsilon.
                t2 = (upperBoundX - lowerBoundX) * 0.5 + lowerBoundX; // Try in the middle
            }

            // Failed to solve.
            return t2;
        }

        /// <summary>
        /// Maps progress x to the curve's y by first finding the t where x(t) = x.
        /// </summary>
        public double Solve(double x) => SampleCurveY(SolveCurveX(x));
        
    }
    /// <summary>
    /// Slow at both ends and fast in the middle: dx/dt is 2.1 at the ends but 0.45 at t = 0.5, and
    /// Ease(0.5) = 0.5.
    /// </summary>
    public class CubicLoadAnimation : Easing
    {
        public override double Ease(double progress) => _cubicBezier.Solve(progress);

        private readonly CubicBezier _cubicBezier = new CubicBezier(
        0.7, 0.3,
        0.3, 0.7
        );
    }
}
