/*
 * Unity component with a counter shared by all instances and a per-instance number.
 */
using UnityEngine;

namespace EvbeDex {
    public class MeasurePoint : MonoBehaviour {
		private static int nextNumber;

		private int number;
	}
}
