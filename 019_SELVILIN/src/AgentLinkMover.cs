/*
 * Moves a NavMeshAgent across off-mesh links by hand, either straight at the agent's speed or
 * along an arc. Start polls every frame, awaits the chosen mover while the agent is on a link,
 * then completes the link so normal pathing resumes. Teleport mode skips all of this.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class AgentLinkMover : MonoBehaviour
{
    [SerializeField] private OffMeshLinkMoveMethod _method = OffMeshLinkMoveMethod.Parabola;

    async void Start()
    {
        if (_method == OffMeshLinkMoveMethod.Teleport) return;
        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        agent.autoTraverseOffMeshLink = false;
        while(true)
        {
            if (agent.isOnOffMeshLink)
            {
                if(_method == OffMeshLinkMoveMethod.NormalSpeed)
                    await NormalSpeed(agent);
                else if(_method == OffMeshLinkMoveMethod.Parabola)
                    await Parabola(agent, 2.0f, 0.5f);
                // Without this call the agent stays flagged as on the link after the manual move.
                agent.CompleteOffMeshLink();
            }
            await Awaitable.EndOfFrameAsync();
        }
    }
 
    async Task NormalSpeed(NavMeshAgent agent)
    {
        Vector3 endPos = agent.currentOffMeshLinkData.endPos + Vector3.up * agent.baseOffset;
        while (agent.transform.position != endPos)
        {
            // Each frame moves at most speed × deltaTime, e.g. 3.5 × 0.02 = 0.07 units;
            // MoveTowards lands exactly on endPos once within range, which ends the loop.
            agent.transform.position = Vector3.MoveTowards(agent.transform.position, endPos, agent.speed * Time.deltaTime);
            await Awaitable.EndOfFrameAsync();
        }
    }

    async Task Parabola(NavMeshAgent agent, float height, float duration)
    {
        OffMeshLinkData data = agent.currentOffMeshLinkData;
        Vector3 startPos = agent.transform.position;
        Vector3 endPos = data.endPos + Vector3.up * agent.baseOffset;
        float normalizedTime = 0.0f;
        while (normalizedTime < 1.0f)
        {
            // 4h(t − t²) is 0 at both ends and peaks at t = 0.5: 2 × 4 × 0.25 = 2, the full
            // height.
            float yOffset = height * 4.0f * (normalizedTime - normalizedTime * normalizedTime);
            agent.transform.position = Vector3.Lerp(startPos, endPos, normalizedTime) + yOffset * Vector3.up;
            normalizedTime += Time.deltaTime / duration;
            await Awaitable.EndOfFrameAsync();
        }
    }
}
