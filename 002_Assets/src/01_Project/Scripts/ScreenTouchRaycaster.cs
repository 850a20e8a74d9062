/*
 * Routes each touch to the ScreenTouchReceiver components under it and keeps per-touch state
 * across events in static tables. For each touch, the handler first serves receivers locked onto
 * it. It then raycasts through the main camera or the View system, sending Enter, Stay, End or Out
 * by comparing the hits with the previous event. Finally it sends Out to receivers no longer hit.
 * Receivers steer this with their feedback: Break stops the current touch, BreakAll also stops the
 * later touches, and Lock keeps a receiver on the touch. Once no touch is still down, every table
 * is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BriteVel.Input;
using UnityEngine;

namespace BriteVel
{
		public static class ScreenTouchRaycaster
		{
				[StructLayout(LayoutKind.Sequential, Size = 1)]
				public struct RaycastData
				{
						public int touchIndex
						{
								get;
								private set;
						}

						public RaycastEvent RaycastEvent
						{
								get;
								private set;
						}

						public RaycastData(int touchIndex, RaycastEvent raycastEvent)
						{
								this.touchIndex = touchIndex;
								this.RaycastEvent = raycastEvent;
						}
				}

				public enum RaycastEvent
				{
						Enter,
						Out,
						Stay,
						End,
						Lock,
						LockOut,
						LockEndOutside
				}

				#region Activation
				static ScreenTouchSubscriber subscriber = new ScreenTouchSubscriber();
				/// <summary>
				/// Objects currently holding the raycaster off; touches are routed again only after
				/// every one of them has called Activate.
				/// </summary>
				static HashSet<object> deactivateors = new HashSet<object>();

				public static void Activate(object obj)
				{
						deactivateors.Remove(obj);

						if (deactivateors.Count == 0)
						{
								ScreenTouchManager.Subscribe(subscriber);
						}
				}

				public static void Deactivate(object obj)
				{
						// Unsubscribes only when the first deactivator arrives, so further
						// deactivators are just recorded.
						if (deactivateors.Count == 0)
						{
								ScreenTouchManager.UnSubscribe(subscriber);
						}

						deactivateors.Add(obj);
				}
				#endregion

				private class ScreenTouchSubscriber : ISubscriberDataOnly<ScreenTouchData>
				{
						public ScreenTouchSubscriber()
						{
						}

						struct LockedData
						{
								public ScreenTouchReceiver receiver;
								public Collider receiverCollider;

								public LockedData(ScreenTouchReceiver receiver, Collider receiverCollider)
								{
										this.receiver = receiver;
										this.receiverCollider = receiverCollider;
								}
						}

						/// <summary>
						/// Receivers locked onto a touch, keyed by the touch's unique id; they get
						/// that touch's events whether or not it is over them.
						/// </summary>
						static private Dictionary<int, Queue<LockedData>> lockDic = new Dictionary<int, Queue<LockedData>>();
						/// <summary>
						/// Locked receivers already served for the current touch, so the raycast
						/// below skips them.
						/// </summary>
						static private HashSet<ScreenTouchReceiver> lockBuffer = new HashSet<ScreenTouchReceiver>();

						/// <summary>
						/// Receivers hit by each touch on the previous event, used to tell Enter
						/// from Stay and to find the receivers that get Out.
						/// </summary>
						static private Dictionary<int, HashSet<ScreenTouchReceiver>> prevHitDic = new Dictionary<int, HashSet<ScreenTouchReceiver>>();

						/// <summary>
						/// Non-locking receivers hit during the current touch; they become the next
						/// event's previous-hit set.
						/// </summary>
						static private List<ScreenTouchReceiver> bufferList = new List<ScreenTouchReceiver>();

						void ISubscriberDataOnly<ScreenTouchData>.Event(ScreenTouchData eventData)
						{
								// Starts as Continue with no lock; each receiver's answer replaces
								// it, so routing follows the last answer given.
								var feedbackData = new ScreenTouchReceiver.FeedbackData(ScreenTouchReceiver.Feedback.Continue, false);

								for (int tID = 0, imax = eventData.TouchCount; tID < imax; tID++)
								{
										var touch = eventData[tID];

										int touchUniqId = touch.UniqID;

										lockBuffer.Clear();

										Queue<LockedData> lockedReceivers;

										if (lockDic.TryGetValue(touchUniqId, out lockedReceivers))
										{
												// The count is read before dequeuing, so each locked
												// receiver is visited once. Any receiver re-enqueued
												// during the loop waits for the next event, and the
												// queue keeps its order.
												for (int ri = 0, rimax = lockedReceivers.Count; ri < rimax; ri++)
												{
														var lockedReceiverData = lockedReceivers.Dequeue();
														var lockedReceiver = lockedReceiverData.receiver;

														switch (feedbackData.Feedback)
														{
																case ScreenTouchReceiver.Feedback.Continue:
																		var raycastEvent = RaycastEvent.Lock;

																		switch (touch.Phase) {
																				case ScreenTouchPhase.Canceled:
																						raycastEvent = RaycastEvent.Out;
																						break;

																				case ScreenTouchPhase.Ended:
																						// On release, a locked receiver gets End only if its
																						// own collider is still under the finger; otherwise
																						// it gets LockEndOutside.
																						raycastEvent = RaycastEvent.LockEndOutside;

																						var hitViews = View.RaycastViewsAll(touch.Position);

																						for (int i = 0; i < hitViews.Length; i++)
																						{
																								if (hitViews[i].collider == lockedReceiverData.receiverCollider)
																								{
																										raycastEvent = RaycastEvent.End;
																										break;
																								}
																						}

																						break;
																		}

																		feedbackData = lockedReceiver.ScreenTouchRaycastEvent(
																				new RaycastData(tID, raycastEvent),
																				ref eventData);

																		// Only receivers that answer with Lock again stay
																		// locked; the rest drop out of the queue.
																		if (feedbackData.Lock)
																		{
																				lockedReceivers.Enqueue(lockedReceiverData);
																		}

																		break;

																case ScreenTouchReceiver.Feedback.Break:
																case ScreenTouchReceiver.Feedback.BreakAll:
																		// Once an earlier receiver has broken the chain, the
																		// remaining locked receivers are told LockOut. They
																		// are released because they are not re-enqueued.
																		lockedReceiver.ScreenTouchRaycastEvent(new RaycastData(tID, RaycastEvent.LockOut), ref eventData);
																		break;
														}

														lockBuffer.Add(lockedReceiver);
												}

												if (lockedReceivers.Count == 0)
												{
														lockDic.Remove(touchUniqId);
												}
										}

										HashSet<ScreenTouchReceiver> prevTouchedReceivers;

										if (!prevHitDic.TryGetValue(touch.UniqID, out prevTouchedReceivers))
										{
												prevTouchedReceivers = new HashSet<ScreenTouchReceiver>();
												prevHitDic.Add(touch.UniqID, prevTouchedReceivers);
										}

										// A Break or BreakAll from a locked receiver skips the
										// raycast for this touch, so every receiver from last
										// event's hit set gets Out below.
										if (feedbackData.Feedback == ScreenTouchReceiver.Feedback.Continue)
										{
												RaycastHit[] hitArray;

												if (!View.IsViewExist)
												{
														var ray = Camera.main.ViewportPointToRay(touch.Position);
														hitArray = Physics.RaycastAll(ray);
												}
												else {
														hitArray = View.RaycastViewsAll(touch.Position);
												}

												for (int i = 0, hmax = hitArray.Length; i < hmax; i++)
												{
														var hitCollider = hitArray[i].collider;
														var receiver = hitCollider.GetComponent<ScreenTouchReceiver>();

														// Colliders without a receiver are ignored, as are
														// receivers already served through a lock during
														// this event.
														if (receiver == null || lockBuffer.Contains(receiver)) { continue; }

														if (feedbackData.Feedback == ScreenTouchReceiver.Feedback.Continue)
														{
																var raycastEvent = RaycastEvent.Enter;

																// Removing each still-hit receiver from the previous
																// set leaves only those the finger has left, and
																// those get Out after the loop.
																if (prevTouchedReceivers.Contains(receiver))
																{
																		raycastEvent = RaycastEvent.Stay;

																		switch (touch.Phase) {
																				case ScreenTouchPhase.Canceled:
																						raycastEvent = RaycastEvent.Out;
																						break;

																				case ScreenTouchPhase.Ended:
																						raycastEvent = RaycastEvent.End;
																						break;
																		}

																		prevTouchedReceivers.Remove(receiver);
																}

																feedbackData = receiver.ScreenTouchRaycastEvent(new RaycastData(tID, raycastEvent), ref eventData);

																// A locking receiver is not added to bufferList, so
																// it leaves the hit tracking and is reached through
																// lockDic from the next event on.
																if (feedbackData.Lock)
																{
																		Queue<LockedData> newLockedReceivers;

																		if (!lockDic.TryGetValue(touchUniqId, out newLockedReceivers))
																		{
																				newLockedReceivers = new Queue<LockedData>();
																				lockDic.Add(touchUniqId, newLockedReceivers);
																		}

																		newLockedReceivers.Enqueue(new LockedData(receiver, hitCollider));
																}
																else
																{
																		bufferList.Add(receiver);
																}
														}
														else { break; }
												}
										}

										foreach (var receiver in prevTouchedReceivers)
										{
												receiver.ScreenTouchRaycastEvent(new RaycastData(tID, RaycastEvent.Out), ref eventData);
										}

										prevTouchedReceivers.Clear();

										// While the touch is down, this event's hits become the
										// next event's previous set. Otherwise the touch's locks
										// are dropped, the receivers hit now also get Out after
										// their Enter, End or Out, and the touch's entry is
										// removed.
										switch (touch.Phase) {
												case ScreenTouchPhase.Began:
												case ScreenTouchPhase.Moved:
												case ScreenTouchPhase.Stationary:
														for (int j = 0, jmax = bufferList.Count; j < jmax; j++)
														{
																prevTouchedReceivers.Add(bufferList[j]);
														}
														break;

												default:
														if (lockedReceivers != null) {
															lockedReceivers.Clear();
														}

														for (int j = 0, jmax = bufferList.Count; j < jmax; j++)
														{
																bufferList[j].ScreenTouchRaycastEvent(new RaycastData(tID, RaycastEvent.Out), ref eventData);
														}

														prevHitDic.Remove(touch.UniqID);
														break;
										}

										bufferList.Clear();

										// Break ends only the current touch, but BreakAll carries
										// over. Every later touch in this event then only sends
										// LockOut to its locked receivers and Out to its previous
										// hits.
										if(feedbackData.Feedback != ScreenTouchReceiver.Feedback.BreakAll) {
												feedbackData = new ScreenTouchReceiver.FeedbackData(ScreenTouchReceiver.Feedback.Continue, false);
										}
								}

								// The static tables are kept while any touch is still down. Once
								// every touch has ended or been cancelled, all of them are reset
								// for the next gesture.
								for (int i = 0, imax = eventData.TouchCount; i < imax; i++)
								{
										switch (eventData[i].Phase) {
												case ScreenTouchPhase.Began:
												case ScreenTouchPhase.Moved:
												case ScreenTouchPhase.Stationary:
														return;
										}
								}

								lockDic.Clear();
								lockBuffer.Clear();
								prevHitDic.Clear();
								bufferList.Clear();
						}
				}
		}

		/// <summary>
		/// Base for components that react to routed touches. ScreenTouchRaycastEvent receives the
		/// touch slot index and the event kind, and returns how routing should continue. touchData
		/// is passed by ref, so a receiver can replace the data the router reads for later touches.
		/// </summary>
		abstract public class ScreenTouchReceiver : MonoCachedGeneric<ScreenTouchReceiver>
		{
				public enum Feedback
				{
						Break,
						BreakAll,
						Continue
				}

				[StructLayout(LayoutKind.Sequential, Size = 1)]
				public struct FeedbackData
				{
						public Feedback Feedback
						{
								get;
								private set;
						}

						public bool Lock
						{
								get;
								private set;
						}

						public FeedbackData(Feedback feedback, bool lockToThis)
						{
								this.Feedback = feedback;
								this.Lock = lockToThis;
						}
				}

				abstract public FeedbackData ScreenTouchRaycastEvent(ScreenTouchRaycaster.RaycastData raycastData, ref ScreenTouchData touchData);
		}
}
