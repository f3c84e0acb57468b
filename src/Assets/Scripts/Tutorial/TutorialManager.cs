/*
 * Moves through a list of tutorial steps in order. Start begins at the first step unless progress
 * already marks the tutorial complete. CompleteStep advances only when the reported type matches
 * the current step. Moving past the last step records the tutorial as complete in the progress
 * manager.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Tutorial
{
    public class TutorialManager : PersistentSingleton<TutorialManager>
    {
        public List<TutorialStep> Steps;

        [HideInInspector]
        public TutorialStep CurrentStep;

        private ProgressManager _progressManager;

        /// <summary>
        /// Starting at -1 means the first NextStep call lands on index 0.
        /// </summary>
        int _currentStepIndex = -1;

        void Start()
        {
            _progressManager = Singleton<ProgressManager>.Instance;
            if (_progressManager.TutorialIsComplete())
            {
                return;
            }
            NextStep();
        }

        public bool IsComplete()
        {
            return _progressManager.TutorialIsComplete();
        }

        public void NextStep()
        {
            _currentStepIndex++;

            // With 3 steps, the fourth call raises the index to 3, which fails this check and
            // completes the tutorial.
            if (Steps.Count > _currentStepIndex)
            {
                CurrentStep = Steps[_currentStepIndex];
            }
            else
            {
                Complete();
            }
        }

        public bool CompleteStep(TutorialStepType step)
        {
            if (CurrentStep.Type == step)
            {
                CurrentStep.IsComplete = true;
                NextStep();
                return true;
            }

            return false;
        }

        private void Complete()
        {
            _progressManager.CompleteTutorial();
        }
    }

    [System.Serializable]
    public class TutorialStep
    {
        public TutorialStepType Type;
        public string Text;

        public bool IsComplete { get; set; }
    }
}
