/*
 * Spawns humans at road points and respawns them after a delay. Start places maxCountOfHuman
 * humans, each from a random prefab at a random point. Each StartTiming call queues a timestamp,
 * and Update spawns one replacement once the oldest timestamp is reviveTime old. The spawn points
 * come from HumanRoadPositions on the same GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HumanRevive : MonoBehaviour {
	public GameObject[] itemPrefabs;
	public float reviveTime;
	public int maxCountOfHuman;

	protected int countOfHuman;
	/// <summary>
	/// Timestamps of pending revives, enqueued in time order, so the head is always the oldest.
	/// </summary>
	protected Queue<float> timerQueue;
	Transform[] humanBornPositions;

	void Start () {
		timerQueue = new Queue<float>();
		humanBornPositions = gameObject.GetComponent<HumanRoadPositions>().humanRoadPointsPositions;
		
		for(countOfHuman = 0; countOfHuman < maxCountOfHuman; countOfHuman ++)
			CreateHuman();
	}

	void Update () {
        // At most one human is revived per frame, even when several timers are due together.
        if (timerQueue.Count > 0 && Time.time - timerQueue.Peek() >= reviveTime) {
            CreateHuman();
            timerQueue.Dequeue();
        }
	}

	public void StartTiming()
	{
		timerQueue.Enqueue(Time.time);
	}

	private void CreateHuman()
	{
		int prefabIndex = Random.Range(0, itemPrefabs.Length);
		int positionIndex = Random.Range(0, humanBornPositions.Length);

		GameObject human = Instantiate(itemPrefabs[prefabIndex], humanBornPositions[positionIndex].position, Quaternion.identity);
		RevivableItemInfo reviveInfo = human.GetComponentInChildren<RevivableItemInfo>();
		// The human heads to the point after its spawn point and wraps around: with 5 points,
		// spawning at index 4 gives a next index of 0.
		if(positionIndex + 1 < humanBornPositions.Length)
		{
			reviveInfo.theNextRoadPointIndex = positionIndex + 1;
		}
		else
		{
			reviveInfo.theNextRoadPointIndex = 0;
		}
	}
}
