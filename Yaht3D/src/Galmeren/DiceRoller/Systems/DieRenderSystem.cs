/*
 * Renders every visible die mesh, plus an optional flattened shadow, into an offscreen render
 * target, one pass per camera, and later copies that target to the screen with a SpriteBatch. Each
 * frame, PrepareDraw fills the target and Draw copies it, so PrepareDraw has to run first.
 * Initialize must create the target before Update or Draw use it. Update fits the camera viewports
 * and projection to the target's size. When the scaled virtual resolution changes, GetRenderTarget
 * rebuilds the target and refits the viewports before drawing.
 */
using System;
using System.Linq;
using Galmeren.DiceRoller.Components;
using Galmeren.DiceRoller.DataModels;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Galmeren.DiceRoller.Systems;

public class DieRenderSystem : DiceRollerESystem
{
    private const float SpecularPower = 75.0f;

    /// <summary>
    /// The shadow pass multiplies this by the camera's Alpha, so a fully opaque camera gives
    /// shadows at 12.5% opacity.
    /// </summary>
    private const float ShadowAlpha = 0.125f;

    /// <summary>
    /// Material colours used by DrawDie; the diffuse colour works out to about 0.794 per channel
    /// and the specular colour to 0.7.
    /// </summary>
    private static readonly Vector3 EmissiveColor = new(0.32f, 0.32f, 0.32f);
    private static readonly Vector3 SpecularColor = new Vector3(1f, 1f, 1f) * 0.7f;
    private static readonly Vector3 DiffuseColor = new Vector3(0.5882353f, 0.5882353f, 0.5882353f) * 1.35f;

    private readonly DepthStencilState shadowDepthStencil;

    private readonly Plane shadowPlane;
    private readonly GraphicsDevice graphicsDevice;

    /// <summary>
    /// Owned here and disposed only when CreateRenderTarget replaces it.
    /// </summary>
    private RenderTarget2D renderTarget;


    public DieRenderSystem(GraphicsDevice graphicsDevice, Plane shadowPlane, DiceRollerEntityManager entityManager)
        : base(entityManager)
    {
        this.graphicsDevice = graphicsDevice;
        // Shadow pixels pass only where the stencil is still 0, and each pass increments it, so
        // overlapping shadow triangles blend at most once per pixel instead of darkening each
        // other.
        shadowDepthStencil = new DepthStencilState
        {
            StencilEnable = true,
            ReferenceStencil = 0,
            StencilFunction = CompareFunction.Equal,
            StencilPass = StencilOperation.Increment
        };

        this.shadowPlane = shadowPlane;
    }

    /// <summary>
    /// Copies the target to the screen at the first camera's offset, with no scaling; with no
    /// camera, nothing is drawn.
    /// </summary>
    public void Draw(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
    {
        var cameraComponent = EntityManager.CameraComponents.FirstOrDefault();
        if (cameraComponent != null)
        {
            spriteBatch.Draw(renderTarget, cameraComponent.ViewportPositionOffset, null, Color.White, 0f, Vector2.Zero,
                Vector2.One,
                SpriteEffects.None, 0f);
        }
    }

    public override void Initialize()
    {
        CreateRenderTarget(graphicsDevice);
    }

    public override void Update(GameTime gameTime)
    {
        UpdateViewports();
    }

    private void DrawToRenderTarget()
    {
        graphicsDevice.SetRenderTarget(GetRenderTarget());
        // Clearing the stencil to 0 each frame resets the shadow test in shadowDepthStencil, and
        // the transparent clear leaves the space around the dice see-through when the target is
        // drawn over the scene.
        graphicsDevice.Clear(ClearOptions.Target | ClearOptions.Stencil | ClearOptions.DepthBuffer, Color.Transparent,
            1f, 0);
        DrawAll(graphicsDevice);
        graphicsDevice.SetRenderTarget(null);
    }

    private RenderTarget2D GetRenderTarget()
    {
        // Compares the target's size with the current scaled virtual resolution, so a resolution
        // change triggers a rebuild and the viewports are refitted before drawing.
        if (renderTarget == null || renderTarget.Width != ResolutionHelper.ScaledVirtualResolution.X ||
            renderTarget.Height != ResolutionHelper.ScaledVirtualResolution.Y)
        {
            CreateRenderTarget(graphicsDevice);
            UpdateViewports();
        }

        return renderTarget;
    }

    private void UpdateViewports()
    {
        // Any die that carries its own camera gets a viewport covering the whole target.
        foreach (var item in EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>())
        {
            var cameraComponent = EntityManager.GetComponentForEntity<CameraComponent>(item);
            if (cameraComponent != null) cameraComponent.Viewport = new Viewport(renderTarget.Bounds);
        }

        var allEntitiesWithCamera = EntityManager.GetAllEntitiesPossessingComponentOfType<CameraComponent>();

        // First throws if no camera belongs to the DiceArea scene, and the later First throws if
        // every camera does.
        var diceAreaCameraEntity = allEntitiesWithCamera.First(x =>
            EntityManager.GetComponentForEntity<SceneIdComponent>(x).SceneIdentifier ==
            SceneIdentifier.DiceArea);
        var diceAreaCameraComponent = EntityManager.GetComponentForEntity<CameraComponent>(diceAreaCameraEntity);
        diceAreaCameraComponent.Viewport = new Viewport(renderTarget.Bounds);
        // The computed Y is (H/W)/tan(15°); with the 30° vertical field of view, that makes the
        // view exactly 2 units wide on a plane that far from the camera, whatever the aspect
        // ratio; at 1920x1080 it is 0.5625/0.268 ≈ 2.1.
        var height = (2f / diceAreaCameraComponent.Viewport.Width) * diceAreaCameraComponent.Viewport.Height;
        height /= 2.0f;
        height /= MathF.Tan(MathHelper.ToRadians(15f));
        diceAreaCameraComponent.Position = new Vector3(diceAreaCameraComponent.Position.X, height,
            diceAreaCameraComponent.Position.Z);
        Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(30), diceAreaCameraComponent.Viewport.AspectRatio,
            0.1f, 50.0f, out diceAreaCameraComponent.ProjectionMatrix);

        var trayCameraEntity = allEntitiesWithCamera.First(x =>
            EntityManager.GetComponentForEntity<SceneIdComponent>(x).SceneIdentifier !=
            SceneIdentifier.DiceArea);
        var otherCameraComponent = EntityManager.GetComponentForEntity<CameraComponent>(trayCameraEntity);
        // Uses the virtual position times the scale factor, the full target width, and a height
        // from the previous viewport's aspect ratio, keeping its shape; an old 800x400 viewport
        // and a 1600-wide target give 1600x800.
        otherCameraComponent.Viewport = new Viewport(otherCameraComponent.VirtualViewport.X *
                                                     ResolutionHelper.GetScaledValue(1),
            otherCameraComponent.VirtualViewport.Y * ResolutionHelper.GetScaledValue(1),
            renderTarget.Bounds.Width, (int)(renderTarget.Bounds.Width / otherCameraComponent.Viewport.AspectRatio));
    }


    private void DrawAll(GraphicsDevice graphicsDevice)
    {
        var cameras = EntityManager.GetAllEntitiesPossessingComponentOfType<CameraComponent>();

        var meshables = EntityManager.GetAllEntitiesPossessingComponentOfType<MeshComponent>();
        var transformables = EntityManager.GetAllEntitiesPossessingComponentOfType<TransformComponent>();

        foreach (var camera in cameras)
        {
            var sceneIdComponent = EntityManager.GetComponentForEntity<SceneIdComponent>(camera);
            var entitiesInSameScene =
                EntityManager.GetAllEntitiesPossessingComponentOfType<SceneIdComponent>(
                    x => x.SceneIdentifier == sceneIdComponent.SceneIdentifier);

            // Draws only entities that have a mesh, a transform and the same scene ID as the
            // current camera, each inside that camera's viewport.
            var entitiesToDraw = meshables.Intersect(transformables).Intersect(entitiesInSameScene);

            var cameraComponent = EntityManager.GetComponentForEntity<CameraComponent>(camera);

            graphicsDevice.Viewport = cameraComponent.Viewport;

            foreach (var item in entitiesToDraw)
            {
                var meshComponent = EntityManager.GetComponentForEntity<MeshComponent>(item);
                var transformComponent = EntityManager.GetComponentForEntity<TransformComponent>(item);
                DrawDie(meshComponent, transformComponent, cameraComponent, graphicsDevice);
                // Each shadow is drawn right after its die, with the same camera settings.
                DrawShadow(meshComponent, transformComponent, cameraComponent, graphicsDevice);
            }
        }
    }

    private void CreateRenderTarget(GraphicsDevice graphicsDevice)
    {
        // Disposes the old target first so that its GPU memory is not leaked; the depth-stencil
        // format is copied from the back buffer's settings, and the shadow pass relies on its
        // stencil.
        renderTarget?.Dispose();
        renderTarget = new RenderTarget2D(graphicsDevice, ResolutionHelper.ScaledVirtualResolution.X,
            ResolutionHelper.ScaledVirtualResolution.Y, false, graphicsDevice.DisplayMode.Format,
            graphicsDevice.PresentationParameters.DepthStencilFormat);
    }

    private void DrawDie(MeshComponent meshComponent, TransformComponent transformComponent,
        CameraComponent cameraComponent, GraphicsDevice graphicsDevice)
    {
        // Invisible meshes are skipped entirely, and DrawShadow skips them too.
        if (meshComponent.IsVisible)
        {
            // Resets blend and depth state, because a previous shadow pass leaves the stencil-only
            // state or alpha blending in place.
            graphicsDevice.BlendState = BlendState.AlphaBlend;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;

            graphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

            var modelTransforms = new Matrix[meshComponent.Model.Bones.Count];
            meshComponent.Model.CopyAbsoluteBoneTransformsTo(modelTransforms);
            // The world matrix is bone transform × scale × world, so scale is applied before the
            // rotation and translation that DieTransformSystem builds.
            Matrix.Multiply(ref transformComponent.ScaleMatrix, ref transformComponent.WorldTransform,
                out var scaleWorldTransform);

            foreach (var mesh in meshComponent.Model.Meshes)
            {
                foreach (var effect in mesh.Effects)
                {
                    var basicEffect = effect as BasicEffect;

                    // The shadow pass changes these same effect objects, so every setting it
                    // changes (lighting, texture, colours, alpha) is set again here on each draw.
                    // EnableDefaultLighting restores the standard three-light rig each time, so
                    // the 0.25 dimming of light 0 below does not build up from frame to frame.
                    basicEffect.EnableDefaultLighting();
                    basicEffect.EmissiveColor = EmissiveColor;
                    basicEffect.DiffuseColor = DiffuseColor;
                    basicEffect.SpecularPower = SpecularPower;
                    basicEffect.SpecularColor = SpecularColor;

                    basicEffect.DirectionalLight0.DiffuseColor *= 0.25f;

                    basicEffect.DirectionalLight0.SpecularColor *= 0.25f;

                    basicEffect.DirectionalLight2.SpecularColor = SpecularColor;
                    basicEffect.DirectionalLight2.DiffuseColor = DiffuseColor;

                    basicEffect.Texture = meshComponent.Texture;
                    basicEffect.TextureEnabled = true;
                    basicEffect.Alpha = cameraComponent.Alpha;

                    basicEffect.World = modelTransforms[mesh.ParentBone.Index] * scaleWorldTransform;
                    basicEffect.View = cameraComponent.ViewMatrix;
                    basicEffect.Projection = cameraComponent.ProjectionMatrix;
                }

                mesh.Draw();
            }
        }
    }

    /// <summary>
    /// Flattens the mesh onto shadowPlane and draws it as an unlit, untextured, translucent black
    /// silhouette.
    /// </summary>
    private void DrawShadow(MeshComponent meshComponent, TransformComponent transformComponent,
        CameraComponent cameraComponent, GraphicsDevice graphicsDevice)
    {
        if (meshComponent.IsVisible && meshComponent.DrawShadow)
        {
            var previousBlend = graphicsDevice.BlendState;

            graphicsDevice.DepthStencilState = shadowDepthStencil;
            graphicsDevice.BlendState = BlendState.AlphaBlend;

            var modelTransforms = new Matrix[meshComponent.Model.Bones.Count];
            meshComponent.Model.CopyAbsoluteBoneTransformsTo(modelTransforms);
            Matrix.Multiply(ref transformComponent.ScaleMatrix,
                ref transformComponent.WorldTransform, out var scaleWorldTransform);

            foreach (var mesh in meshComponent.Model.Meshes)
            {
                foreach (var effect in mesh.Effects)
                {
                    var basicEffect = effect as BasicEffect;

                    // Projects along DirectionalLight2's direction, the light whose colours
                    // DrawDie sets, so the shadow lines up with that light.
                    var shadowMatrix = Matrix.CreateShadow(basicEffect.DirectionalLight2.Direction, shadowPlane);

                    basicEffect.AmbientLightColor = Vector3.Zero;
                    basicEffect.Alpha = ShadowAlpha * cameraComponent.Alpha;
                    basicEffect.LightingEnabled = false;
                    basicEffect.TextureEnabled = false;

                    basicEffect.SpecularColor = Vector3.Zero;
                    basicEffect.DiffuseColor = Vector3.Zero;
                    basicEffect.EmissiveColor = Vector3.Zero;

                    basicEffect.World = modelTransforms[mesh.ParentBone.Index] * scaleWorldTransform * shadowMatrix;

                    basicEffect.View = cameraComponent.ViewMatrix;
                    basicEffect.Projection = cameraComponent.ProjectionMatrix;
                }

                mesh.Draw();
            }

            graphicsDevice.DepthStencilState = DepthStencilState.Default;
            // Only the blend state is restored; the depth state goes back to Default, and the next
            // DrawDie sets both anyway.
            graphicsDevice.BlendState = previousBlend;
        }
    }

    public void PrepareDraw(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
    {
        DrawToRenderTarget();
    }
}
