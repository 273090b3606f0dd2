/*
 * Replaces the 2D physics raycaster's results with a single pick per pointer event. That way
 * overlapping sprites resolve in a fixed order instead of by hit order.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;

public class YAxis2DPhysicsRaycaster : Physics2DRaycaster{
	public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList){
		Ray ray = new Ray();
		float distance = 0f;
		int displayIndex = 0;
		if(!ComputeRayAndDistance(eventData, ref ray, ref displayIndex, ref distance)){
			return;
		}
		RaycastHit2D[] rayIntersectionAll = Physics2D.GetRayIntersectionAll(ray, distance, finalEventMask);
		if(rayIntersectionAll.Length != 0){
			// The highest layer number wins. Within a layer, the collider whose transform is
			// lowest on the y axis comes first.
			rayIntersectionAll = rayIntersectionAll.OrderByDescending(x => x.collider.gameObject.layer).ThenBy(x => x.collider.transform.position.y).ToArray();
			
			// Only the top hit is reported. Each call adds at most one result.
			var firstRaycastHit2D = rayIntersectionAll.First();
			
			RaycastResult raycastResult = default(RaycastResult);
			raycastResult.gameObject = firstRaycastHit2D.collider.gameObject;
			raycastResult.module = this;
			raycastResult.distance = firstRaycastHit2D.distance;
			raycastResult.worldPosition = firstRaycastHit2D.point;
			raycastResult.worldNormal = firstRaycastHit2D.normal;
			raycastResult.screenPosition = eventData.position;
			raycastResult.displayIndex = displayIndex;
			// The index is the list length before adding, which is the new result's position in
			// the list.
			raycastResult.index = resultAppendList.Count;
			resultAppendList.Add(raycastResult);
		}
	}
}
