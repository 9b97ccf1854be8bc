/*
 * Names the store products; by declaration order lives_5 is 0 and specialwave_5 is 1.
 */
using UnityEngine;

public enum StoreProductId
{
	lives_5,
	specialwave_5,
}
