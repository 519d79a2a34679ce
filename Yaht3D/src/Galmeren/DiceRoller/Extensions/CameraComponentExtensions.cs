/*
 * Turns screen coordinates into world-space picking rays for a camera. The screen point is shifted
 * by the camera's ViewportPositionOffset and unprojected at depth 0 (near plane) and depth 1 (far
 * plane). The difference between those two points gives the ray direction, and GetPositionOnPlane
 * intersects the resulting ray with a plane. Every call reads the camera's current projection and
 * view matrices, so both must be up to date.
 */
using Galmeren.DiceRoller.Components;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Extensions
{
    public static class CameraComponentExtensions
    {
        public static Vector3 GetRayOrigin(this CameraComponent camera, float screenX, float screenY)
        {
            // The camera's ViewportPositionOffset is subtracted before unprojection, and a depth
            // of 0 yields the point on the near plane.
            Vector3 screenPosition = new Vector3(screenX - camera.ViewportPositionOffset.X, 
                                                 screenY - camera.ViewportPositionOffset.Y, 0.0f);

            return camera.Viewport.Unproject(screenPosition, camera.ProjectionMatrix, camera.ViewMatrix, Matrix.Identity);
        }

        public static Vector3 GetRayEnd(this CameraComponent camera, float xScreenCoord, float yScreenCoord)
        {
            Vector3 screenPosition = new Vector3(xScreenCoord - camera.ViewportPositionOffset.X, 
                                                 yScreenCoord - camera.ViewportPositionOffset.Y, 1.0f);

            return camera.Viewport.Unproject(screenPosition, camera.ProjectionMatrix, camera.ViewMatrix, Matrix.Identity);
        }

        /// <summary>
        /// Both points come from the same screen position, so the ray starts on the near plane and
        /// heads toward the far plane; the result has unit length.
        /// </summary>
        public static Vector3 GetRayDirection(this CameraComponent camera, float xScreenCoord, float yScreenCoord)
        {
            Vector3 rayEnd = camera.GetRayEnd(xScreenCoord, yScreenCoord);
            Vector3 rayOrigin = camera.GetRayOrigin(xScreenCoord, yScreenCoord);
            return Vector3.Normalize(rayEnd - rayOrigin);
        }

        public static Vector3? GetPositionOnPlane(this CameraComponent camera, Vector2 screenPosition, Plane plane)
        {
            Vector3 rayOrigin = camera.GetRayOrigin(screenPosition.X, screenPosition.Y);
            // GetRayDirection unprojects the origin again internally, so each call to this method
            // performs three unprojections.
            Vector3 rayDirection = camera.GetRayDirection(screenPosition.X, screenPosition.Y);
            Ray rayToPlane = new Ray(rayOrigin, rayDirection);

            // XNA's Ray.Intersects returns null when the ray misses the plane, for example when it
            // runs parallel to it, and in that case this method returns null.
            float? intersectionDistance = rayToPlane.Intersects(plane);
            Vector3? positionOnPlane = null;

            if (intersectionDistance != null)
            {
                // The direction has unit length, so the distance is in world units: origin plus
                // direction times distance is the hit point.
                positionOnPlane = rayToPlane.Position + (rayToPlane.Direction * intersectionDistance.Value);
            }

            return positionOnPlane;
        }
    }
}
