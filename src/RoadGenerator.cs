/*
 * Builds the road by chaining segment prefabs end to start, with each new segment placed at the
 * previous segment's endPosition. Counters decide when a tape, objective, baby pickup or drop-off
 * segment replaces an ordinary random one. At start a queue is filled with live segments. Later,
 * each UpdateRoad call appends one segment and destroys the oldest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoadGenerator : MonoBehaviour
{
    public RoadSegment startSegemnt;
    public int roadLeangth = 10;
    public int TapeFreq = 10;
    public int objectiveFreq = 6;
    public int bbRaccoonFreq = 10;
    public int bbRaccoonDeliveryDistance = 6;
    public int endlessQueueSize = 5;

    public GameObject[] segments;
    public GameObject[] rightSegments;
    public GameObject[] leftSegments;
    private bool turnedRight = false;
    private RoadSegment currentSegment;
    
    private GameObject newSegment;

    public GameObject tapeSegment;
    private int tapeFreqCounter = 0;

    public GameObject objectiveSegment;
    private int objectiveFreqCounter = 0;

    public GameObject[] babyRaccoonPickupSegment;
    public GameObject babyRaccoonDropOffSegment;
    private int bbRaccoonCounter = 0;
    private int bbRaccoonDeliveryCounter = 0;
    public bool HasBabyRaccoon = false;
    bool bbRaccoonDropOffMade = false;
    
    Queue<GameObject> segmentQueue;
    private int currentBufferSize;
    /// <summary>
    /// This fixed limit, not endlessQueueSize, sets how many UpdateRoad calls pass before segments
    /// start being replaced.
    /// </summary>
    private int maxBufferSize = 5;

    void Start()
    {
        segmentQueue = new Queue<GameObject>();
        CreateEndlessRoad();
        
    }

    /// <summary>
    /// The queue ends up holding the start segment plus endlessQueueSize new ones, in placement
    /// order, so the oldest is always at the front.
    /// </summary>
    void CreateEndlessRoad()
    {
        currentSegment = startSegemnt;
        segmentQueue.Enqueue(currentSegment.gameObject);
        for (int i = 0; i < endlessQueueSize; i++)
        {
            InstantiateNextSegment();
            
            segmentQueue.Enqueue(currentSegment.gameObject);
        }
        

    }

    /// <summary>
    /// Chains roadLeangth segments without queuing them, so none of them is ever removed by
    /// UpdateRoad.
    /// </summary>
    void CreateCompleteRoad()
    {
        currentSegment = startSegemnt;
        for (int i = 0; i < roadLeangth; i++)
        {
            
            InstantiateNextSegment();
            
        }
    }

    /// <summary>
    /// Order of priority: tape, objective, baby pickup, then drop-off. A special segment resets
    /// only its own counter, and counters advance only on ordinary segments. With TapeFreq 10, ten
    /// ordinary segments are placed and then a tape segment.
    /// </summary>
    void InstantiateNextSegment()
    {
        if (tapeFreqCounter == TapeFreq)
        {
            newSegment = Instantiate(tapeSegment, currentSegment.endPosition.transform.position,
                currentSegment.endPosition.transform.rotation);
            currentSegment = newSegment.GetComponent<RoadSegment>();
            tapeFreqCounter = 0;
        }
        else if(objectiveFreqCounter == objectiveFreq)
        {
            newSegment = Instantiate(objectiveSegment, currentSegment.endPosition.transform.position, 
                currentSegment.endPosition.transform.rotation);
            currentSegment = newSegment.GetComponent<RoadSegment>();
            objectiveFreqCounter = 0;
        }
        else if (bbRaccoonCounter == bbRaccoonFreq)
        {
            newSegment = Instantiate(babyRaccoonPickupSegment[Random.Range(0, babyRaccoonPickupSegment.Length)], 
                currentSegment.endPosition.transform.position, 
                currentSegment.endPosition.transform.rotation);
            currentSegment = newSegment.GetComponent<RoadSegment>();
            bbRaccoonCounter = 0;

        }
        else if (bbRaccoonDeliveryCounter == bbRaccoonDeliveryDistance && !bbRaccoonDropOffMade)
        {
            newSegment = Instantiate(babyRaccoonDropOffSegment, 
                currentSegment.endPosition.transform.position,
                currentSegment.endPosition.transform.rotation);
            currentSegment = newSegment.GetComponent<RoadSegment>();
            bbRaccoonDeliveryCounter = 0;
            bbRaccoonDropOffMade = true;
        }
        else
        {
            // Half the time a straight-pool segment is placed; otherwise turns alternate, so a
            // right turn is always followed by a left turn at the next turn.
            if (Random.Range(0, 2) == 0)
            {
                newSegment = Instantiate(segments[Random.Range(0, segments.Length)],
                    currentSegment.endPosition.transform.position, currentSegment.endPosition.transform.rotation);
                currentSegment = newSegment.GetComponent<RoadSegment>();
            }
            else if (turnedRight)
            {
                newSegment = Instantiate(leftSegments[Random.Range(0, leftSegments.Length)],
                    currentSegment.endPosition.transform.position, currentSegment.endPosition.transform.rotation);
                currentSegment = newSegment.GetComponent<RoadSegment>();
                turnedRight = false;
            }
            else
            {
                newSegment = Instantiate(rightSegments[Random.Range(0, rightSegments.Length)],
                    currentSegment.endPosition.transform.position, currentSegment.endPosition.transform.rotation);
                currentSegment = newSegment.GetComponent<RoadSegment>();
                turnedRight = true;
            }

            tapeFreqCounter += 1;
            objectiveFreqCounter += 1;
            // While not carrying, the pickup count grows and the delivery count stays at zero;
            // while carrying, the reverse happens, so a pickup segment cannot be chosen during a
            // delivery.
            if (!HasBabyRaccoon)
            {
                bbRaccoonCounter += 1;
                bbRaccoonDeliveryCounter = 0;
                if (bbRaccoonDropOffMade) bbRaccoonDropOffMade = false;
            }
            else
            {
                bbRaccoonCounter = 0;
                bbRaccoonDeliveryCounter += 1;
            }
        }

    }

    /// <summary>
    /// The first maxBufferSize calls (5) only count up. From the sixth call on, each call places
    /// one segment and removes the oldest, so the queue length stays the same.
    /// </summary>
    public void UpdateRoad()
    {
        if (currentBufferSize >= maxBufferSize)
        {
            InstantiateNextSegment();

            segmentQueue.Enqueue(currentSegment.gameObject);
            // The new segment is enqueued first so that the dequeued object is the oldest one and
            // never the segment just placed.
            Destroy(segmentQueue.Dequeue());
        }
        else currentBufferSize += 1;
    }

}
