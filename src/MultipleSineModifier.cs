/*
 * Bends a 51-column, 2-row strip mesh into a sum of sine waves each fixed step, one PhasorInfo per
 * wave, and keeps the parent's box collider top on the last column. The base and scratch vertex
 * arrays are static, so every instance starts from the first instance's vertices and writes
 * through one shared buffer. A spawn turns all waves on, while a disable-movement message leaves
 * only the first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultipleSineModifier : MovementBase
{
	//column high + low vertice
	private const int NUM_OF_COLUMNS = 51;
	private const int NUM_OF_ROWS = 2;

	[System.Serializable]
	public class PhasorInfo
	{
		public float phaseSpeed = 2f;
		public float amplitude = 1f;
		public float phaseOffset = 0.1f;
		public float freq = 8f;

		public bool taper;
		[HideInInspector]
		public float phase = 0f;
		[HideInInspector]
		public float amplitudeTaper = 0f;
		[HideInInspector]
		public float currentAmplitude = 0;
	}

	public PhasorInfo[] phasors;

	private Mesh _mesh;

	private static Vector3[] _originalVertices;
	private static Vector3[] _scratchVertices;

	private bool _usePrimarySineOnly = false;

	public bool useRandomSingleton = true;


	void Awake()
	{
		_mesh = GetComponent<MeshFilter>().mesh;
		if (_originalVertices == null)
		{
			_originalVertices = _mesh.vertices;
			_scratchVertices = new Vector3[_originalVertices.Length];
		}
		foreach (PhasorInfo p in phasors)
		{
			if (p.taper)
			{
				// Integer 51 / 2 is 25, so amplitude 1 gives a step of 0.04 per column.
				p.amplitudeTaper = p.amplitude / (NUM_OF_COLUMNS / 2);
			}
			else
			{
				p.amplitudeTaper = 0;
			}
		}
	}

	void OnEnable()
	{
		foreach (PhasorInfo p in phasors)
		{
			if (useRandomSingleton)
			{
				p.phase = RandomSingleton.Instance.NextFloat();
			}
			else
			{
				p.phase = UnityEngine.Random.value;
			}
		}
	}

	void CustomFixedUpdate()
	{
		foreach (PhasorInfo p in phasors)
		{
			UpdatePhasor(p);
		}

		for (int i = 0; i < NUM_OF_COLUMNS; ++i)
		{
			// Calc vertex
			for (int j = 0; j < NUM_OF_ROWS; j++)
			{
				// Vertices are stored column by column, two per column, so column 3 holds indices
				// 6 and 7; the mesh needs at least 102 vertices.
				int idx = i*NUM_OF_ROWS + j;

				Vector3 v = _originalVertices[idx];

				for (int j2 = 0; j2 < phasors.Length; ++j2)
				{
					if (_usePrimarySineOnly && j2 != 0)
					{
						break;
					}

					PhasorInfo p = phasors[j2];
					float m = EvaluatePhasor(p, i);

					v.y += m;
				}

				_scratchVertices[idx] = v;
			}

			foreach (PhasorInfo p in phasors)
			{
				if (p.taper)
				{
					// A tapered wave starts at 0, climbs by its step through column 25, then falls
					// back: with step 0.04, column 10 uses 0.4, column 25 uses 1.0 and column 50
					// returns to 0.
					if (i < NUM_OF_COLUMNS / 2)
					{
						p.currentAmplitude += p.amplitudeTaper;
					}
					else
					{
						p.currentAmplitude -= p.amplitudeTaper;
					}
				}
			}
		}

		Collider parentCollider = transform.parent.GetComponent<Collider>();
		if (parentCollider != null)
		{
			// The parent's collider must be a BoxCollider, because any other collider type fails
			// this cast.
			BoxCollider parentBoxCollider = (BoxCollider)parentCollider;
			Vector3 center = parentBoxCollider.center;
			// Index 100 is column 50, row 0, which is the last column's first vertex.
			int verticeIndex = 100;
			// The centre is the scaled vertex height minus half the box, which puts the box's top
			// edge on that vertex.
			center.y = _scratchVertices[verticeIndex].y * transform.localScale.y - (parentBoxCollider.size.y / 2);
			parentBoxCollider.center = center;
		}

		_mesh.vertices = _scratchVertices;
	}

	void OnSpawnMsg()
	{
		_usePrimarySineOnly = false;
	}

	void OnDisableMovementMsg()
	{
		_usePrimarySineOnly = true;
	}

	void UpdatePhasor(PhasorInfo p)
	{
		p.phase += p.phaseSpeed * Time.deltaTime;
		if (p.taper)
		{
			p.currentAmplitude = 0;
		}
		else
		{
			p.currentAmplitude = p.amplitude;
		}
	}

	float EvaluatePhasor(PhasorInfo p, int columnIndex)
	{
		return p.currentAmplitude * Mathf.Sin(p.freq * (p.phase + p.phaseOffset * (columnIndex+1)));
	}

	public override void Encode(List<byte> data)
	{
		data.AddRange(BitConverter.GetBytes(phasors.Length));
		foreach (PhasorInfo p in phasors)
		{
			data.AddRange(BitConverter.GetBytes(p.phaseSpeed));
			data.AddRange(BitConverter.GetBytes(p.amplitude));
			data.AddRange(BitConverter.GetBytes(p.phaseOffset));
			data.AddRange(BitConverter.GetBytes(p.freq));
			// Each wave takes 17 bytes, four floats and a one-byte bool, after a 4-byte count.
			data.AddRange(BitConverter.GetBytes(p.taper));
		}
	}

	public override void Decode(byte[] data, ref int index)
	{
		int count = BitConverter.ToInt32(data, index);
		index += sizeof(int);

		this.phasors = new PhasorInfo[count];

		for (int i = 0; i < count; i++)
		{
			phasors[i] = new PhasorInfo();

			phasors[i].phaseSpeed = BitConverter.ToSingle(data, index);
			index += sizeof(float);

			phasors[i].amplitude = BitConverter.ToSingle(data, index);
			index += sizeof(float);

			phasors[i].phaseOffset = BitConverter.ToSingle(data, index);
			index += sizeof(float);

			phasors[i].freq = BitConverter.ToSingle(data, index);
			index += sizeof(float);

			phasors[i].taper = BitConverter.ToBoolean(data, index);
			index += sizeof(bool);
		}
	}
}
