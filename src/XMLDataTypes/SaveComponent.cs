/*
 * Serialisable save records: a component stored as a tool id with an untyped data array, a tie
 * point stored as an id plus its parent's Guid, and float containers for vectors, quaternions and
 * colours.
 */
using System;
namespace XMLDataTypes
{
	[Serializable]
	public class SaveComponent
	{
		public SaveComponent() { }

		/// <summary>
		/// Stores the given array reference directly.
		/// </summary>
		public SaveComponent(int id, object[] d)
		{
			toolID = id;
			data = d;
		}

		public int toolID;
		public object[] data;
	}
	[Serializable]
	public class TiePointID
	{
		public TiePointID() { }

		public int id;
		public Guid parentIdentifier;
	}
	[Serializable]
	public class Vector3S
	{
		public Vector3S() { }
		public float x;
		public float y;
		public float z;
	}
	[Serializable]
	public class QuaternionS
	{
		public QuaternionS() { }
		public float w;
		public float x;
		public float y;
		public float z;
	}
	[Serializable]
	public class ColorS
	{
		public ColorS() { }
		public float r;
		public float g;
		public float b;
		public float a;
	}
}
