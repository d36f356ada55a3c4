/*
 * Plain serialisable containers that hold a 3D vector, a quaternion and an RGBA colour as public
 * float fields for saving.
 */
using System;

[Serializable]
public class Vector3S
{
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
