/*
 * Groups child obstacles so that resetting the holder resets each child's ObjectParameters, when
 * present, and then the child itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleHolder : Obstacle {
	List <Obstacle> obstacleList;

	protected override void Awake () {
		base.Awake ();
		obstacleList = new List<Obstacle> ();
		// Enumerating a Transform visits only direct children, and the list is built once, in
		// Awake.
		foreach (Transform child in transform) {
			if(child.GetComponent<Obstacle>() != null){
				obstacleList.Add(child.GetComponent<Obstacle>());
			}
		}
	}

	public override void EmptyInit () {
		base.EmptyInit ();
	}

	public override void EmptyReload () {
		base.EmptyReload ();
		if (obstacleList != null && obstacleList.Count > 0) {
			foreach (Obstacle obstacle in obstacleList) {
				if(obstacle.GetComponent<ObjectParameters>() != null){
					obstacle.GetComponent<ObjectParameters>().Reload ();
				}
				obstacle.EmptyReload ();
			}
		}
	}
}
