/*
 * Bezier helper kept by GameEngine; strokes are smoothed by NMath_CR.
 */
public class BezierCurve
{
}
