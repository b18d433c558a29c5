/*
 * Runs queued commands as a Unity coroutine. It executes each unauthorized request, drops the
 * authorized ones and yields between requests, until every request still queued reports
 * authorized.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

class Invoker
{
    Queue<ICommand> requests = new Queue<ICommand>();
    ICommand _onFinish;
    public void AddRquest(ICommand command)
    {
        requests.Enqueue(command);
    }

    public void SetOnFinish(ICommand command)
    {
        this._onFinish = command;
    }

    public IEnumerator AsksPermission()
    {
        bool isFinished = false;
        while (!isFinished)
        {
            foreach (var request in requests.ToArray())
            {
                if (!request.IsAuthorized())
                {
                    request.Execute();
                }
                else
                {
                    // The queue is rebuilt without this request, while the loop keeps walking its
                    // earlier ToArray snapshot.
                    requests = new Queue<ICommand>(requests.Where(r => r != request));
                }

                yield return new WaitForEndOfFrame();
                // Yields the bool as a plain value, which Unity treats as waiting another frame.
                yield return request.IsAuthorized();
            }

            isFinished = CheckIfAllOk();
        }
    }

    bool CheckIfAllOk()
    {
        bool allIsAuthorized = true;

        foreach (var request in requests)
        {
            allIsAuthorized = !request.IsAuthorized() ? false : allIsAuthorized;
        }

        return allIsAuthorized;
    }
}
