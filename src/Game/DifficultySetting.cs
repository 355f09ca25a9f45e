/*
 * Holds one entry of a difficulty list as inspector values with read-only properties. An entry
 * lasts a number of height levels, is made easier by DifficultyLevelsEasier while progress through
 * it is below DurationEasierFactor, and carries flags for a start transition chunk and for where
 * repetition resumes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game {
	[Serializable]
	public class DifficultySetting {
		[SerializeField] int durationInHeight;
		[Range(0f, 1.0f)]
		[SerializeField] float durationEasierFactor;
		[SerializeField] int difficultyLevelsEasier;
		/// <summary>
		/// Keeps values saved under the old field name when existing assets load.
		/// </summary>
		[FormerlySerializedAs("spawnTransitionChunk")]
		[SerializeField] bool spawnTransitionChunkAtStart = false;
		[Tooltip("When the whole difficulty list has been used, repeat from this element. If " +
				 "no element is selected the last element is repeated.")]
		[SerializeField] bool repeatDifficultyFromHere;
		
		public int DurationInHeight {
			get { return durationInHeight; }
		}

		public float DurationEasierFactor {
			get { return durationEasierFactor; }
		}

		public int DifficultyLevelsEasier {
			get { return difficultyLevelsEasier; }
		}

		public bool SpawnTransitionChunkAtStart {
			get { return spawnTransitionChunkAtStart; }
		}

		public bool RepeatDifficultyFromHere {
			get { return repeatDifficultyFromHere; }
		}
	}
}
