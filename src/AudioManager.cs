/*
 * Plays named sounds for game events through JalreTo.Audio.instance. perfectStreak counts
 * consecutive perfect blocks and picks a rising sound for each. It goes back to zero on OnReset or
 * a non-perfect block.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
				public static AudioManager instance;

				private int perfectStreak = 0;

				void Awake() {
								instance = this;
				}

				public void OnPlay() {
								JalreTo.Audio.instance.playName("intro");
				}

				public void OnReset() {
								perfectStreak = 0;
				}

				public void OnBlockResize() {
								// Integer Random.Range excludes the max, so both variants are
								// equally likely.
								if (Random.Range(0, 2) == 1) {
												JalreTo.Audio.instance.playName("block_resize_a");
								} else {
												JalreTo.Audio.instance.playName("block_resize_b");
								}
				}

				public void OnBlockPerfect() {
								perfectStreak++;

								// Streaks 1–9 use zero-padded names such as "block_perfect_04".
								// Streaks 10–12 use "block_perfect_10" to "_12", and longer
								// streaks repeat "block_perfect_12".
								if (perfectStreak <= 9) {
												JalreTo.Audio.instance.playName("block_perfect_0" + perfectStreak);
								} else if (perfectStreak <= 12) {
												JalreTo.Audio.instance.playName("block_perfect_" + perfectStreak);
								} else {
												JalreTo.Audio.instance.playName("block_perfect_12");
								}
				}

				public void OnBlockNotPerfect() {
								perfectStreak = 0;

								// Returns 0, 1 or 2, each mapped to one break sound.
								switch (Random.Range(0, 3)) {
								case 0:
												JalreTo.Audio.instance.playName("block_break_a");
												break;
								case 1:
												JalreTo.Audio.instance.playName("block_break_b");
												break;
								case 2:
												JalreTo.Audio.instance.playName("block_break_c");
												break;
								}
				}
}
