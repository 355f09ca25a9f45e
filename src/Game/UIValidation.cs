/*
 * Validates a UI root against a model prefab. Direct children must be canvases whose Canvas,
 * GraphicRaycaster and CanvasScaler settings match the model's first child. Grandchildren must
 * match either that model canvas's RectTransform child or its Camera child. A recursive walk
 * limits which scripts and component combinations may appear. Structural problems throw an
 * Exception and stop the check, while a differing setting is only logged through ThrowException,
 * so each Compare overload keeps going and returns true once its component exists.
 */
using System;
using Sticky.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	/// <summary>
	/// Unity calls this component's callbacks in the editor as well as in play mode.
	/// </summary>
	[ExecuteInEditMode]
    public class UIValidation : MonoBehaviour
    {
		#pragma warning disable 0649
		/// <summary>
		/// Model hierarchy: its first child is taken as the reference canvas, and that canvas's
		/// children supply the reference RectTransform and Camera.
		/// </summary>
		[SerializeField] private GameObject modelUI;
		#pragma warning restore 0649
		/// <summary>
		/// Required render mode for every checked canvas; Compare(Canvas) tests against this field
		/// instead of the model canvas's own mode.
		/// </summary>
		[SerializeField] private RenderMode renderMode = RenderMode.ScreenSpaceCamera;

        protected void Update()
        {
        }

        /// <summary>
        /// Only Transform (including RectTransform) and MonoBehaviour components may sit on this
        /// root; for example, a Canvas on the root itself throws, since Canvas is a Behaviour but
        /// not a MonoBehaviour.
        /// </summary>
        private void CheckParentComponents()
        {
            var parentComponentsTemp = GetComponents(typeof(Component));
            foreach (var parentComponent in parentComponentsTemp)
            {
                if (!(parentComponent is Transform || parentComponent is MonoBehaviour))
                {
                    throw new Exception(
                        "Component " + parentComponent.GetType() + " does not belong on " + gameObject.name);
                }
            }
        }

        /// <summary>
        /// Every direct child must carry all three canvas components: each Compare overload used
        /// here throws when its component is missing and only logs mismatched settings.
        /// </summary>
        private void CheckCanvasChildren()
        {
            var canvas = modelUI.transform.GetChild(0).gameObject;
            foreach (Transform child in transform)
            {

                Compare(canvas.GetComponent<Canvas>(), child.gameObject);
                Compare(canvas.GetComponent<GraphicRaycaster>(), child.gameObject);
                Compare(canvas.GetComponent<CanvasScaler>(), child.gameObject);

            }
        }

        private void CheckRootAndCameraChildren()
        {
            RectTransform modelrect = null;
            Camera modelcamera = null;
            // Each child of the model canvas must have either a RectTransform or a Camera. The
            // RectTransform test comes first, so a child with both counts as the rect model, and
            // with several of one kind the last one wins.
            foreach (Transform child in modelUI.transform.GetChild(0))
            {
                if (child.gameObject.GetComponent<RectTransform>() != null)
                {
                    modelrect = child.gameObject.GetComponent<RectTransform>();
                }
                else if (child.gameObject.GetComponent<Camera>() != null)
                {
                    modelcamera = child.gameObject.GetComponent<Camera>();
                }
                else
                {
                    throw new Exception("The selected model does not correspond to the Brightwell standards please revise.");
                }
            }
            foreach (Transform root in transform)
            {
                foreach (Transform child in root)
                {
                    // Compare(RectTransform) runs first and short-circuits, so a grandchild with a
                    // RectTransform is never compared as a camera; only a grandchild with neither
                    // component is reported as misplaced.
                    if (!Compare(modelrect, child.gameObject) && !Compare(modelcamera, child.gameObject))
                    {
                        throw new Exception("The object " + child.gameObject.name + " is misplaced in the hierarchy");
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first walk over all descendants of parent; checkForMonobehaviour decides whether
        /// scripts at the current level are restricted.
        /// </summary>
        private void RecursiveQualityCheck(GameObject parent, bool checkForMonobehaviour)
        {

            foreach (Transform child in parent.transform)
            {
                var components = child.GetComponents(typeof(Component));
                // A UIElement on this child turns the script check off for its descendants but not
                // for the child itself, because the throw below tests the parameter, not
                // shouldContinue.
                bool shouldContinue = checkForMonobehaviour;
                foreach (Component comp in components)
                {
                    if (comp is UIElement)
                    {
                        shouldContinue = false;
                    }
                    // Allowed scripts are UIElement types and types whose namespace is exactly
                    // UnityEngine.UI. For example, Image or Button pass, while a script in
                    // namespace Game, or one in the global namespace (null Namespace), throws.
                    if(checkForMonobehaviour && comp is MonoBehaviour && !(comp is UIElement) && string.Compare(comp.GetType().Namespace, "UnityEngine.UI") != 0)
                    {
                        throw new Exception("Component " + comp.GetType() + " does not belong on " + child.name);
                    }
                    if(comp is RawImage)
                    {
                        // Checked whatever checkForMonobehaviour is: an object with a RawImage
                        // that also has an AspectRatioFitter must have no children.
                        if(Array.Find(components, comp1 => comp1 is AspectRatioFitter) != null && child.childCount > 0)
                        {
                            throw new Exception("Object " + child.gameObject.name + " should not have children since it has an Aspect Ratio Fitter component" );
                        }
                    }
                }
                // The recursion passes shouldContinue, so once the restriction is switched off it
                // stays off for the whole subtree below.
                if (child.childCount > 0 )
                {
                    RecursiveQualityCheck(child.gameObject, shouldContinue);
                }

            }
        }

        /// <summary>
        /// Returns false when the candidate has no Camera, so the caller can report an object that
        /// has neither kind of component.
        /// </summary>
        private bool Compare(Camera model, GameObject candidateGameObject)
        {
            Camera candidate = candidateGameObject.GetComponent<Camera>();
            if (candidate == null)
            {
                return false;
            }

            // The camera's parent must be a canvas that renders through this camera; otherwise the
            // check throws rather than logs.
            Canvas parentCamera = candidateGameObject.transform.parent.GetComponent<Canvas>();
            if (parentCamera.worldCamera != candidate)
            {
                throw new Exception("There is a Camera in the canvas hierarchy but is not using is not set as the render camera of the canvas");
            }
            // Settings are compared exactly, floats included, so a nearClipPlane of 0.3 against
            // 0.31 logs an error.
            if (model.clearFlags != candidate.clearFlags)
            {
                ThrowException(candidateGameObject.name, "Camera", "clearFlags", model.clearFlags.ToString());
            }
            if (model.cullingMask != candidate.cullingMask)
            {
                ThrowException(candidateGameObject.name, "Camera", "cullingMask", model.cullingMask.ToString());
            }
            if (model.nearClipPlane != candidate.nearClipPlane)
            {
                ThrowException(candidateGameObject.name, "Camera", "nearClipPlane", model.nearClipPlane.ToString());
            }
            if (model.farClipPlane != candidate.farClipPlane)
            {
                ThrowException(candidateGameObject.name, "Camera", "farClipPlane", model.farClipPlane.ToString());
            }
            if (model.depth != candidate.depth)
            {
                ThrowException(candidateGameObject.name, "Camera", "depth", model.depth.ToString());
            }
            if (model.renderingPath != candidate.renderingPath)
            {
                ThrowException(candidateGameObject.name, "Camera", "renderingPath", model.renderingPath.ToString());
            }
            if (model.targetTexture != candidate.targetTexture)
            {
                ThrowException(candidateGameObject.name, "Camera", "targetTexture", model.targetTexture != null ? model.targetTexture.ToString() : "None");
            }
            if (model.useOcclusionCulling != candidate.useOcclusionCulling)
            {
                ThrowException(candidateGameObject.name, "Camera", "useOcclusionCulling", model.useOcclusionCulling.ToString());
            }
            if (model.allowHDR != candidate.allowHDR)
            {
                ThrowException(candidateGameObject.name, "Camera", "hdr", model.allowHDR.ToString());
            }
            if (model.rect != candidate.rect)
            {
                ThrowException(candidateGameObject.name, "Camera", "ViewPort Rect", model.rect.ToString());
            }
            // Only the size value that fits the model's projection is compared: orthographicSize
            // for an orthographic model, fieldOfView for a perspective one.
            if (model.orthographic == true)
            {
                if (model.orthographic != candidate.orthographic)
                {
                    ThrowException(candidateGameObject.name, "Camera", "projection", model.orthographic.ToString());
                }
                if (model.orthographicSize != candidate.orthographicSize)
                {
                    ThrowException(candidateGameObject.name, "Camera", "orthographicSize", model.orthographicSize.ToString());
                }
            }else if (model.orthographic == false)
            {
                if (model.orthographic != candidate.orthographic)
                {
                    ThrowException(candidateGameObject.name, "Camera", "projection", "perspective");
                }
                if (model.fieldOfView != candidate.fieldOfView)
                {
                    ThrowException(candidateGameObject.name, "Camera", "fieldOfView", model.fieldOfView.ToString());
                }
                
            }
            // true only means a Camera was present; the mismatches above were logged, not thrown.
            return true;
        }

        /// <summary>
        /// Only anchors and pivot are compared, so position and size may differ; returns false
        /// without a RectTransform.
        /// </summary>
        private bool Compare(RectTransform model, GameObject candidateGameObject)
        {
            RectTransform candidate = candidateGameObject.GetComponent<RectTransform>();
            if (candidate == null)
            {
                return false;
            }

            if (model.anchorMin != candidate.anchorMin)
            {
                ThrowException(candidateGameObject.name, "RectTransform", "anchorMin", model.anchorMin.ToString());
            }
            if (model.anchorMax != candidate.anchorMax)
            {
                ThrowException(candidateGameObject.name, "RectTransform", "anchorMax", model.anchorMax.ToString());
            }
            if (model.pivot != candidate.pivot)
            {
                ThrowException(candidateGameObject.name, "RectTransform", "pivot", model.pivot.ToString());
            }
            return true;
        }

        private bool Compare(Canvas model, GameObject candidateGameObject)
        {
            // Unlike the Camera and RectTransform overloads, a missing Canvas throws instead of
            // returning false, since every direct child must be a canvas.
            Canvas candidate = candidateGameObject.GetComponent<Canvas>();
            if (candidate == null)
            {
                throw new Exception("Missing Canvas component on " + candidateGameObject.name + " it is probably not placed correctly in the hierarchy");

            }

            if (renderMode != candidate.renderMode)
            {
                ThrowException(candidateGameObject.name, "Canvas", "renderMode", model.renderMode.ToString());
            }
            if (model.pixelPerfect != candidate.pixelPerfect)
            {
                ThrowException(candidateGameObject.name, "Canvas", "pixelPerfect", model.pixelPerfect.ToString());
            }
            if (model.planeDistance != candidate.planeDistance)
            {
                ThrowException(candidateGameObject.name, "Canvas", "planeDistance", model.planeDistance.ToString());
            }
            if (model.sortingLayerName != candidate.sortingLayerName)
            {
                ThrowException(candidateGameObject.name, "Canvas", "sortingLayerName", model.sortingLayerName.ToString());
            }
            if (model.sortingLayerID != candidate.sortingLayerID)
            {
                ThrowException(candidateGameObject.name, "Canvas", "sortingLayerID", model.sortingLayerID.ToString());
            }

            return true;
        }

        private bool Compare(GraphicRaycaster model, GameObject candidateGameObject)
        {
            GraphicRaycaster candidate = candidateGameObject.GetComponent<GraphicRaycaster>();
            // A missing raycaster throws; a present one is compared field by field and yields
            // true.
            if (candidate == null)
            {
                throw new Exception("Missing GraphicRaycaster component on " + candidateGameObject.name);
            }
            if (model.ignoreReversedGraphics != candidate.ignoreReversedGraphics)
            {
                ThrowException(candidateGameObject.name, "GraphicRaycaster", "ignoreReversedGraphics", model.ignoreReversedGraphics.ToString());
            }
            if (model.blockingObjects != candidate.blockingObjects)
            {
                ThrowException(candidateGameObject.name, "GraphicRaycaster", "blockingObjects", model.blockingObjects.ToString());
            }
            return true;
        }

        private bool Compare(CanvasScaler model, GameObject candidateGameObject)
        {
            CanvasScaler candidate = candidateGameObject.GetComponent<CanvasScaler>();
            if (candidate == null)
            {
                throw new Exception("Missing CanvasScaler component on " + candidateGameObject.name);
            }
            if (model.uiScaleMode != candidate.uiScaleMode)
            {
                ThrowException(candidateGameObject.name, "CanvasScaler", "uiScaleMode", model.uiScaleMode.ToString());
            }
            if (model.referenceResolution != candidate.referenceResolution)
            {
                ThrowException(candidateGameObject.name, "CanvasScaler", "referenceResolution", model.referenceResolution.ToString());
            }
            if (model.screenMatchMode != candidate.screenMatchMode)
            {
                ThrowException(candidateGameObject.name, "CanvasScaler", "screenMatchMode", model.screenMatchMode.ToString());
            }
            if (model.referencePixelsPerUnit != candidate.referencePixelsPerUnit)
            {
                ThrowException(candidateGameObject.name, "CanvasScaler", "referencePixelsPerUnit", model.referencePixelsPerUnit.ToString());
            }
            return true;
        }

        /// <summary>
        /// Despite the name, this only logs an error through Logger.LogError, with this component
        /// as context, and returns, so validation continues past a wrong setting; correct is the
        /// model's value, shown as the expected one.
        /// </summary>
        private void ThrowException(string objectname, string component, string field, string correct)
        {
            Logger.LogError("[UI]", this, "Wrong " + component + " settings for " + field + " it should be " + correct + " on object " + objectname, null);
        }
    }

}
