/*
 * Serializable holder for a map's left, right, bottom and top boundary values, editable in the
 * inspector when used as a field.
 */
using System;

[Serializable]
public class MapAttributes
{
	public float leftBoundary;

	public float rightBoundary;

	public float bottomBoundary;

	public float topBoundary;
}
