/*
 * Morphs a sequence of pictures with Direct3D 11 into a shared texture that WPF shows through a
 * D3DX11ImageSource. The constructor picks a render size from the first picture's bytes and then
 * runs the load path. StartD3D11 builds shaders, buffers, the depth buffer and one texture per
 * picture, SetImageSource watches front-buffer availability, SetRenderTarget creates the render
 * texture and blend state, and StartRendering hooks the per-frame callback. Each frame, Render
 * maps the position _animate (0 to 1) to a pair of neighbouring textures and two morpher entries,
 * then draws an outgoing warped layer and an incoming one over it. The Animate overloads play,
 * pause or jump that position, and Dispose releases per-instance resources through reflection; the
 * device, context and shader bytecode are static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using SharpDX;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Buffer = SharpDX.Direct3D11.Buffer;
using Color = SharpDX.Color;
using Device = SharpDX.Direct3D11.Device;
using Image = System.Windows.Controls.Image;
using Matrix = SharpDX.Matrix;
using Point = System.Windows.Point;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls
{
    /// <summary>
    /// Morphing Image used between the projects
    /// </summary>
    public sealed class MorphingDX11Image : Image, IDisposable
    {
        #region Inner types

        /// <summary>
        /// Animation frame handler
        /// </summary>
        /// <param name="animate">Position</param>
        public delegate void AnimatedHandler(double animate);

        /// <summary>
        /// Data class
        /// </summary>
        public class MorphingTrianglesAndImages
        {
            /// <summary>
            /// Initial set declaration
            /// </summary>
            public WarpingDX11Image.TriangleComplex[] StartTriangles;

            /// <summary>
            /// End set declaration
            /// </summary>
            public WarpingDX11Image.TriangleComplex[] EndTriangles;


            /// <summary>
            /// Image
            /// </summary>
            public byte[] Image;
        }

        #endregion

        #region Static props

        /// <summary>
        /// Shader bytecode is static, so it is compiled once per process in the static constructor;
        /// each instance builds its own shader objects from it in StartD3D11.
        /// </summary>
        private static CompilationResult _vertexShaderByteCode;
        private static CompilationResult _pixelShaderByteCode;
        /// <summary>
        /// Bytecode for the second pixel shader, which Render uses for the incoming layer drawn
        /// over the first one.
        /// </summary>
        private static CompilationResult _pixelShaderByteCodeEnd;
        /// <summary>
        /// Render texture that is handed to the image source; SetRenderTarget replaces it on every
        /// size change.
        /// </summary>
        private Texture2D _renderTarget3D11;

        /// <summary>
        /// Runs once, before the first instance exists; the embedded effect must provide the entry
        /// points VS, PShader and PShaderEnd, or type initialisation fails and no instance can be
        /// built.
        /// </summary>
        static MorphingDX11Image()
        {
            var bytes = D3DX11ImageSource.GetBytesFromResource("NavigationControls/Morphing.fx");
            // Compile Vertex and Pixel shaders
            _vertexShaderByteCode = ShaderBytecode.Compile(bytes, "VS", "vs_4_0");
            _pixelShaderByteCode = ShaderBytecode.Compile(bytes, "PShader", "ps_4_0");
            _pixelShaderByteCodeEnd = ShaderBytecode.Compile(bytes, "PShaderEnd", "ps_4_0");
            _factory = new Factory1();
            // The device is created on the first adapter the DXGI factory lists. Because device
            // and context are static, every instance binds its shaders, buffers and targets on
            // this one immediate context.
            _device = new Device(_factory.Adapters.First());
            _context = _device.ImmediateContext;
        }

        private void ResetPixelShader()
        {

            _pixelShaderByteCode = ShaderBytecode.Compile(D3DX11ImageSource.GetBytesFromResource("NavigationControls/Morphing.fx"), "PShader", "ps_4_0");
            _vertexShaderByteCode = ShaderBytecode.Compile(D3DX11ImageSource.GetBytesFromResource("NavigationControls/Morphing.fx"), "VS", "vs_4_0");
            _pixelShader = new PixelShader(_device, _pixelShaderByteCode);
            _pixelShaderEnd = new PixelShader(_device, _pixelShaderByteCodeEnd);
            _context.VertexShader.Set(_vertexShader);
        }


        /// <summary>
        /// Holds one view/sampler pair per morpher that has image bytes, in morpher order, built by
        /// GetSamplerTexture; Render indexes it by segment, and Dispose releases each entry and its
        /// texture.
        /// </summary>
        private List<KeyValuePair<ShaderResourceView, SamplerState>> _textures = new List<KeyValuePair<ShaderResourceView, SamplerState>>();

        #endregion
        
        #region Fields
        
        /// <summary>
        /// Is all ready prebuilded
        /// </summary>
        private bool _changed = true;

        /// <summary>
        /// Render background
        /// </summary>
        public Color4 ClearColor = Color.White;

        /// <summary>
        /// Max vector size
        /// </summary>
        int MaxVectorSize = 4000; // change if needed

        #endregion

        #region Props

        private static Device _device;
        private static DeviceContext _context;
        /// <summary>
        /// Created in GetSamplerTexture at _pixelWidth x _pixelHeight and bound together with the
        /// render target in SetRenderTarget; a resize does not rebuild it.
        /// </summary>
        internal DepthStencilView _depthStencilViewRef; 
        internal RenderTargetView _renderTargetViewRef; 
        private VertexShader _vertexShader;
        private static Factory _factory; 
        private PixelShader _pixelShader;
        private PixelShader _pixelShaderEnd; 
        /// <summary>
        /// Dynamic vertex buffer with room for MaxVectorSize vertices of 24 bytes each (16 bytes of
        /// position and 8 of texture coordinate), so one draw can hold at most 1333 triangles (4000
        /// / 3).
        /// </summary>
        private Buffer _vertices; 
        private InputLayout _inputLayout; 
        private Stopwatch _renderTimer; 
        private D3DX11ImageSource _morphingDX11ImageSource;
        /// <summary>
        /// Consumed in pairs: segment k between textures k and k+1 uses entries 2k and 2k+1, so the
        /// list needs at least two entries per segment.
        /// </summary>
        private List<MorphingTrianglesAndImages> _morphers;
        /// <summary>
        /// Holds the single view-projection matrix, which is written once at the end of StartD3D11.
        /// </summary>
        private Buffer _vertexShaderConstantBuffer;
        /// <summary>
        /// Rewritten before each draw with a layer flag in Z and an opacity in W.
        /// </summary>
        private Buffer _pixelShaderConstantBuffer; 
        /// <summary>
        /// Render resolution derived in the constructor, with the longer side fixed at 1000.
        /// </summary>
        private int _pixelWidth; 
        private int _pixelHeight; 
        /// <summary>
        /// Stopwatch time at which the position would have been 0. Render divides (elapsed - start)
        /// by _animationTotalMiliseconds to get the position.
        /// </summary>
        private long _startMiliseconds; 
        private long _animationTotalMiliseconds; 
        private Texture2D _depthBuffer;
        /// <summary>
        /// Makes the load path run only once, even though both the constructor and Image_Loaded can
        /// reach it.
        /// </summary>
        private bool _isloaded = false;

        /// <summary>
        /// Draw last position
        /// </summary>
        private int _prevPosition = -1;

        #endregion

        #region ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="morphers">Data class</param>
        public MorphingDX11Image(List<MorphingTrianglesAndImages> morphers)
        {
            // Create the DirectX image source
            _morphingDX11ImageSource = new D3DX11ImageSource();
            // Source is assigned before any render target exists; SetRenderTarget assigns it again
            // once the texture is set.
            Source = _morphingDX11ImageSource;
            // Get the size of the backgrand image
            using (var memoryStream = new MemoryStream(morphers.First().Image))
            {
                // The picture is decoded only to read its size. A 1600x1200 picture gives
                // 1000x750, and a 600x900 one gives 666x1000 (666.67 truncated). A square picture
                // takes the else branch and gives 1000x1000.
                System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
                double pixelTemp = 1000;
                if (image.Width > image.Height)
                {
                    _pixelWidth = (int)pixelTemp;
                    _pixelHeight = (int)((((double)image.Height) / image.Width) * pixelTemp);
                }
                else
                {
                    _pixelHeight = (int)pixelTemp;
                    _pixelWidth = (int)((((double)image.Width) / image.Height) * pixelTemp);
                }
                image.Dispose();
            }
            // This must be set before the load path below, because GetSamplerTexture builds the
            // textures from it.
            _morphers = morphers;
            // Create the timer
            _renderTimer = new Stopwatch();

            // Start the animation
            Image_Loaded(null, null);
            // Unload event
            Unloaded += MorphingDX11Image_Unloaded;
        }

        #endregion

        /// <summary>
        /// On approach to next frame
        /// </summary>
        public event AnimatedHandler Animated;

        /// <summary>
        /// Dispatch the even
        /// </summary>
        private void OnAnimated()
        {
            // Copies the delegate to a local so that a handler removed between the null check and
            // the call cannot cause a null invocation.
            var animated = Animated;
            // Handlers receive the current overall position in 0..1 after each drawn frame.
            if (animated != null) animated(_animate);
        }

        /// <summary>
        /// Set to null
        /// </summary>
        private double _animate = 0;

        #region Drawing props

        /// <summary>
        /// Is the control rendering
        /// </summary>
        private bool _isRendering = false;

        #endregion

        #region Event handlers

        /// <summary>
        /// On size changed
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Arguments</param>
        private void MorphingDX11Image_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        /// <summary>
        /// Image loaded
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Routed arguments</param>
        private void Image_Loaded(object sender, RoutedEventArgs e)
        {
            // When called from the constructor, ActualWidth is still 0, so SetRenderTarget falls
            // back to the picture-derived size.
            if (_isloaded) return;
            _isloaded = true;
            // In a designer no Direct3D work is done, and because _isloaded is already true, later
            // calls skip as well.
            if (IsInDesignMode) return;
            // The order matters. StartD3D11 creates the depth view (through GetSamplerTexture)
            // that SetRenderTarget binds, and rendering starts last so the first frame finds its
            // targets ready.
            StartD3D11();
            SetImageSource();
            SetRenderTarget();
            StartRendering();
            // Resizing is handled by OnRenderSizeChanged, not by this handler.
            SizeChanged += MorphingDX11Image_SizeChanged;
        }

        /// <summary>
        /// Event stating need to view
        /// </summary>
        private bool _isPlaying = false;

        /// <summary>
        /// On rendering
        /// </summary>
        /// <param name="sender">Let's it be null</param>
        /// <param name="e">Let's it be a null two</param>
        private void OnRendering(object sender, EventArgs e)
        {
            // A running stopwatch is the on/off switch for drawing. StopRendering stops it, and
            // the direct calls made by Animate are skipped while it is stopped.
            if (!_renderTimer.IsRunning) return;
            // Render returns at once when nothing changed and nothing is playing, but the
            // invalidation below still runs every frame while the timer runs.
            Render(_renderTimer.Elapsed);
            _morphingDX11ImageSource.InvalidateD3DImage();
        }

        #endregion

        #region D3D11 Initialization methods

        /// <summary>
        /// Set the specific renderer target
        /// </summary>
        private void SetRenderTarget()
        {
            // A new target starts empty, so the next Render must draw even while paused.
            _changed = true;
            // What is the render size?
            int width = (int)ActualWidth;
            int height = (int)ActualHeight;
            // if actual is 0 or the image is smaller then the control, render at full image size.
            if (ActualWidth == 0 || _pixelWidth < ActualWidth || _pixelHeight < ActualHeight)
            {
                width = _pixelWidth;
                height = _pixelHeight;
            }

            // Set the new viewport.
            _context.Rasterizer.SetViewport(new Viewport(0, 0, width, height));

            // Create a D3D render target that the ImageSource will use.
            var renderDesc = new Texture2DDescription
            {
                BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
                Format = Format.B8G8R8A8_UNorm,
                Width = width,
                Height = height,
                MipLevels = 1,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                OptionFlags = ResourceOptionFlags.Shared,
                CpuAccessFlags = CpuAccessFlags.None,
                ArraySize = 1
            };

            // Nuke existing
            if (_renderTarget3D11 != null)
            {
                _renderTarget3D11.Dispose();
            }
            // ResourceOptionFlags.Shared lets another Direct3D device open the texture through a
            // shared handle; the old texture was disposed just above.
            _renderTarget3D11 = new Texture2D(_device, renderDesc);

            // Nuke existin
            if (_renderTargetViewRef != null)
            {
                // The old view refers to the texture disposed above, so it is released before a
                // view of the new one is made.
                _renderTargetViewRef.Dispose();
            }
            //Create a new render target
            _renderTargetViewRef = new RenderTargetView(_device, _renderTarget3D11);

            // Set render blending
            _context.OutputMerger.SetTargets(_depthStencilViewRef, _renderTargetViewRef);
            BlendStateDescription blendStateDescription = new BlendStateDescription();
            // Standard alpha blending: colour = source * sourceAlpha + destination * (1 -
            // sourceAlpha). For example, the incoming layer with alpha 0.25 over black gives 0.25
            // of its colour.
            blendStateDescription.RenderTarget[0].IsBlendEnabled = true;
            blendStateDescription.RenderTarget[0].SourceBlend = BlendOption.SourceAlpha;
            blendStateDescription.RenderTarget[0].DestinationBlend = BlendOption.InverseSourceAlpha;
            blendStateDescription.RenderTarget[0].BlendOperation = BlendOperation.Add;
            blendStateDescription.RenderTarget[0].SourceAlphaBlend = BlendOption.SourceAlpha;
            // The alpha channel is blended as sourceAlpha * sourceAlpha + destinationAlpha *
            // destinationAlpha.
            blendStateDescription.RenderTarget[0].DestinationAlphaBlend = BlendOption.DestinationAlpha;
            blendStateDescription.RenderTarget[0].AlphaBlendOperation = BlendOperation.Add;
            blendStateDescription.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.All;
            var blendState = new BlendState(_device, blendStateDescription);
            // None of the blend options use the blend factor; the sample mask -1 enables all
            // samples.
            _context.OutputMerger.SetBlendState(blendState, new Color4(1.0f), -1);

            // Set the D3D render target to the ImageSource.
            _morphingDX11ImageSource.SetRenderTargetDX11(_renderTarget3D11);

            // Update the image source.
            Source = _morphingDX11ImageSource;
        }

        /// <summary>
        /// Start D3D11
        /// </summary>
        private void StartD3D11()
        {
            // Create the vertex shader
            _vertexShader = new VertexShader(_device, _vertexShaderByteCode);
            // Each instance makes its own shader objects from the shared static bytecode.
            _pixelShader = new PixelShader(_device, _pixelShaderByteCode);
            _pixelShaderEnd = new PixelShader(_device, _pixelShaderByteCodeEnd);
            // Create Input Layout for the pixel shader
            _inputLayout = new InputLayout(_device, ShaderSignature.GetInputSignature(_vertexShaderByteCode), new[]{
                                new InputElement("POSITION" ,0,Format.R32G32B32A32_Float ,0,0),
                                new InputElement("TEXCOORD",0,Format.R32G32_Float,16, 0),
                            });
            // Indicate the memory size of for vertexes
            _vertices = new Buffer(_device, (Utilities.SizeOf<Vector4>() + Utilities.SizeOf<Vector2>()) * MaxVectorSize, ResourceUsage.Dynamic, BindFlags.VertexBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None, Utilities.SizeOf<Vector4>() + Utilities.SizeOf<Vector2>());
            // The vertex buffer above uses a 24-byte stride, which matches the input layout: a
            // four-float POSITION at offset 0 and a two-float TEXCOORD at offset 16. DrawTriangles
            // must write in that same order. This constant buffer has Default usage, so it is
            // filled with UpdateSubresource rather than mapped.
            _vertexShaderConstantBuffer = new Buffer(_device, Utilities.SizeOf<Matrix>(), ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
            // A 16-byte dynamic buffer that is mapped with WriteDiscard before each draw; it is
            // bound to pixel shader slot 1, so the shader reads it from register b1.
            _pixelShaderConstantBuffer = new Buffer(_device, Utilities.SizeOf<Vector4>(), ResourceUsage.Dynamic, BindFlags.ConstantBuffer, CpuAccessFlags.Write, ResourceOptionFlags.None, Utilities.SizeOf<Vector4>());
            // Needs _pixelWidth, _pixelHeight and _morphers, all set by the constructor; it also
            // creates the depth view that SetRenderTarget binds.
            GetSamplerTexture();
            BindPipelineState();
            // Don't change --> Set pixel shader
            _context.PixelShader.Set(_pixelShader);


            // 1. Generate vertex-buffers
            // 2. Create camera/world-matrix

            // Camera/World Settings
            Matrix lookAt = Matrix.LookAtLH(new Vector3(0, 0, -3.41583f), new Vector3(0, 0, 0), Vector3.UnitY);
            // Aspect is fixed at 1.0 whatever the target size, with near plane 2 and far plane
            // 100. The camera sits at z = -3.41583, so vertices at z = -1 are 2.41583 away and
            // those at -0.999 are 2.41683 away. Both lie inside that range, and the incoming layer
            // at -1 is nearer and so passes the depth test over the background.
            Matrix perspective = Matrix.PerspectiveFovLH((float)Math.PI / 4.0f, 1.0f, 2, 100);
            // With SharpDX's row-vector convention this applies the view first and the projection
            // second.
            Matrix lookAtPerspective = Matrix.Multiply(lookAt, perspective);
            var worldReverse = lookAtPerspective;
            // A matrix must be passed to the shader as column-major not row-major!
            worldReverse.Transpose();

            // 3. Load the world/camera matrix to the shader
            _context.UpdateSubresource(ref worldReverse, _vertexShaderConstantBuffer);
        }

        private void SetImageSource()
        {
            // The handler starts or stops the frame loop as the image source's front buffer comes
            // and goes.
            _morphingDX11ImageSource.IsFrontBufferAvailableChanged += OnIsFrontBufferAvailableChanged;
        }

        #endregion

        #region Game Loop

        /// <summary>
        /// New redering method
        /// </summary>
        private void StartRendering()
        {
            // Prevents OnRendering from being subscribed twice, which would draw twice per frame.
            if (_renderTimer.IsRunning)
                return;
            // Start event
            CompositionTarget.Rendering += OnRendering;
            // The stopwatch does not advance while stopped, so a pause caused by losing the front
            // buffer also freezes the animation clock and playback resumes where it left off.
            _renderTimer.Start();
        }

        /// <summary>
        /// Stop rendering
        /// </summary>
        private void StopRendering()
        {
            // Returns only when a timer exists and is stopped. After Dispose has nulled the timer,
            // a second call still unsubscribes harmlessly.
            if (_renderTimer != null && !_renderTimer.IsRunning)
                return;
            // End event
            CompositionTarget.Rendering -= OnRendering;
            if (_renderTimer != null) _renderTimer.Stop();
        }

        #endregion

        #region Render

        #region Render Method

        /// <summary>
        /// Binds this instance's input layout, vertex buffer, shaders' constant buffers and vertex
        /// shader on the shared context.
        /// </summary>
        private void BindPipelineState()
        {
            // Don't change --> Set input layout
            _context.InputAssembler.InputLayout = _inputLayout;
            // Don't change --> Set triangle list
            _context.InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
            // Don't change --> Set Vertex-buffer
            _context.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(_vertices, Utilities.SizeOf<Vector4>() + Utilities.SizeOf<Vector2>(), 0));
            // Don't change --> Set Constant buffer
            _context.VertexShader.SetConstantBuffer(0, _vertexShaderConstantBuffer);
            // Don't change --> Set Vertex-shader
            _context.VertexShader.Set(_vertexShader);
            // Don't change --> Set Constant buffer
            _context.PixelShader.SetConstantBuffer(1, _pixelShaderConstantBuffer);
        }

        /// <summary>
        /// Method rendering
        /// </summary>
        /// <param name="sceneTime">Time period</param>
        private void Render(TimeSpan sceneTime)
        {
            // Frames are drawn only while playing or after something set _changed (a new target or
            // a jump).
            if (!_changed && !_isPlaying) return;
            if (_context == null)
                return;
            // The immediate context is shared, so this instance's state is bound again each frame.
            _context.Rasterizer.SetViewport(new Viewport(0, 0, _renderTarget3D11.Description.Width, _renderTarget3D11.Description.Height));
            _context.OutputMerger.SetTargets(_depthStencilViewRef, _renderTargetViewRef);
            BindPipelineState();
            _context.ClearDepthStencilView(_depthStencilViewRef, DepthStencilClearFlags.Depth, 1f, 0);
            // Every frame clears depth to 1 and colour to ClearColor, then redraws both layers.
            _context.ClearRenderTargetView(_renderTargetViewRef, ClearColor);
            // Example: start 1000 ms, duration 2000 ms and elapsed 2500 ms give 0.75. At 3100 ms
            // the value is 1.05, so it is clamped to 1 and playback ends; that final frame is
            // still drawn at 1.
            if (_animate != 1 && _isPlaying)
            {
                var elapsed = _renderTimer.ElapsedMilliseconds;
                _animate = ((double)(elapsed - _startMiliseconds)) / _animationTotalMiliseconds;
                if (_animate > 1)
                {
                    _animate = 1;
                    _isPlaying = false;
                }
            }
            // Each segment's share of the 0..1 range; three textures give 0.5. At least two
            // textures are needed, because textures newPos and newPos + 1 are always bound.
            var textureSize = (1d / (_textures.Count - 1));
            // The small offset puts each boundary in the earlier segment. With three textures, 1.0
            // gives truncate(1.99999) = 1 (textures 1 and 2), 0.5 gives 0, and 0 gives
            // truncate(-0.00001) = 0.
            int newPos = (int)Math.Truncate(_animate / textureSize - 0.00001);
            // Textures are rebound every frame, since the shared context may hold another instance's.
            _prevPosition = -1;
            if (_prevPosition != newPos)
            {
                _prevPosition = newPos;
                // Slot 0 gets the segment's start picture and slot 1 its end picture.
                _context.PixelShader.SetShaderResource(0, _textures[newPos].Key);
                _context.PixelShader.SetSampler(0, _textures[newPos].Value);
                _context.PixelShader.SetShaderResource(1, _textures[newPos + 1].Key);
                _context.PixelShader.SetSampler(1, _textures[newPos + 1].Value);
            }

            // Position within the segment, scaled to 0..1. With three textures, 0.75 gives (0.75 -
            // 0.5) * 2 = 0.5, and 0.5 gives (0.5 - 0) * 2 = 1.
            var textureAnimate = (_animate - textureSize * newPos) * (_textures.Count - 1);
            // On a List, ElementAt indexes directly. Entry 2k is the outgoing layer and entry 2k+1
            // the incoming one.
            var outgoingMorpher = _morphers.ElementAt(newPos * 2);
            var incomingMorpher = _morphers.ElementAt(newPos * 2 + 1);
            _context.PixelShader.Set(_pixelShader);
            // The outgoing layer is drawn with the background flag and warp position 1 - t, so at
            // t = 0 it sits exactly at its end vertices.
            DrawTriangles(outgoingMorpher.StartTriangles, outgoingMorpher.EndTriangles, true, 0 , 1 - textureAnimate);
            // Change the pixel shader
            _context.PixelShader.Set(_pixelShaderEnd);
            // The incoming layer uses t for both opacity and warp, and blends over the first layer
            // through the blend state and its nearer depth.
            DrawTriangles(incomingMorpher.StartTriangles, incomingMorpher.EndTriangles, false, textureAnimate, textureAnimate);
            
            // Submits the queued commands so that the shared texture holds the finished frame
            // before WPF composes it.
            _context.Flush();
            _changed = false;
            // Raised once per drawn frame, after _changed has been cleared.
            OnAnimated();
        }

        /// <summary>
        /// Draw the triangles (Sorry it is not splitted correctly)
        /// </summary>
        /// <param name="triangles">Start triangles</param>
        /// <param name="nextTriangles">End triangles</param>
        /// <param name="isBackground">Is the background picture?</param>
        /// <param name="opacity">Opacity</param>
        /// <param name="animate">Position in raing 0-1</param>
        private void DrawTriangles(WarpingDX11Image.TriangleComplex[] triangles, WarpingDX11Image.TriangleComplex[] nextTriangles, bool isBackground, double opacity, double animate)
        {
            // Prepare All the stages
            DataStream stream;
            // WriteDiscard hands back fresh memory, so the GPU can still read the first layer's
            // vertices while the second draw of the same frame refills the buffer.
            _context.MapSubresource(_vertices, MapMode.WriteDiscard, SharpDX.Direct3D11.MapFlags.None, out stream);
            DataStream constant;
            _context.MapSubresource(_pixelShaderConstantBuffer, MapMode.WriteDiscard, SharpDX.Direct3D11.MapFlags.None, out constant);
            // Z carries -1 for the background layer and +1 otherwise; W carries the opacity.
            var pixelconstant = new Vector4(0, 0, isBackground ? -1 : 1, (float)opacity);
            constant.Write(pixelconstant);
            _context.UnmapSubresource(_pixelShaderConstantBuffer, 0);
            // The background layer sits slightly farther away (-0.999) than the incoming layer
            // (-1), so the default less-than depth test keeps the incoming layer on top.
            float _z_deep = isBackground ? -0.999f : -1;
            for (var index = 0; index < triangles.Length; index++)
            {
                var triangle = triangles[index];
                // At exactly 1, End vertices are used unchanged as clip-space positions and
                // nextTriangles is not read. In every case the Init vertices of the drawn triangle
                // are the texture coordinates.
                if (animate == 1)
                {
                    stream.Write(new Vector4
                    {
                        X = triangle.EndVertex1.X,
                        Y = triangle.EndVertex1.Y,
                        Z = _z_deep,
                        W = 1f
                    });
                    stream.Write(new Vector2
                    {
                        X = triangle.InitVertex1.X,
                        Y = triangle.InitVertex1.Y
                    });
                    stream.Write(new Vector4
                    {
                        X = triangle.EndVertex2.X,
                        Y = triangle.EndVertex2.Y,
                        Z = _z_deep,
                        W = 1f
                    });
                    stream.Write(new Vector2
                    {
                        X = triangle.InitVertex2.X,
                        Y = triangle.InitVertex2.Y
                    });
                    stream.Write(new Vector4
                    {
                        X = triangle.EndVertex3.X,
                        Y = triangle.EndVertex3.Y,
                        Z = _z_deep,
                        W = 1f
                    });
                    stream.Write(new Vector2
                    {
                        X = triangle.InitVertex3.X,
                        Y = triangle.InitVertex3.Y
                    });
                }
                else
                {
                    // Triangles are paired by index, so nextTriangles must be at least as long as
                    // triangles whenever animate is below 1.
                    var nextTriangle = nextTriangles[index];
                    // Maps a 0..1 texture coordinate to -1..1 with Y flipped. Example: (0.25,
                    // 0.25) gives (-0.5, 0.5); with End (0.5, 0) and animate 0.5 the offset is (1,
                    // -0.5) * 0.5, giving the position (0, 0.25).
                    var _x = nextTriangle.InitVertex1.X * 2 - 1;
                    var _y = -(nextTriangle.InitVertex1.Y * 2 - 1);
                    var _visibleVector = new Vector(triangle.EndVertex1.X - _x, triangle.EndVertex1.Y - _y) * animate;
                    stream.Write(new Vector4
                    {
                        X = _x + (float)_visibleVector.X,
                        Y = _y + (float)_visibleVector.Y,
                        Z = _z_deep,
                        W = 1.0f
                    });
                    stream.Write(new Vector2
                    {
                        X = triangle.InitVertex1.X,
                        Y = triangle.InitVertex1.Y
                    });
                    //Vertices
                    _x = nextTriangle.InitVertex2.X * 2 - 1;
                    _y = -(nextTriangle.InitVertex2.Y * 2 - 1);
                    _visibleVector = new Vector(triangle.EndVertex2.X - _x, triangle.EndVertex2.Y - _y) * animate;
                    stream.Write(new Vector4
                    {
                        X = _x + (float)_visibleVector.X,
                        Y = _y + (float)_visibleVector.Y,
                        Z = _z_deep,
                        W = 1.0f
                    });
                    stream.Write(new Vector2
                    {
                        X = triangle.InitVertex2.X,
                        Y = triangle.InitVertex2.Y
                    });
                    //Vertices
                    _x = nextTriangle.InitVertex3.X * 2 - 1;
                    _y = -(nextTriangle.InitVertex3.Y * 2 - 1);
                    _visibleVector = new Vector(triangle.EndVertex3.X - _x, triangle.EndVertex3.Y - _y) * animate;
                    stream.Write(new Vector4
                    {
                        X = _x + (float)_visibleVector.X,
                        Y = _y + (float)_visibleVector.Y,
                        Z = _z_deep,
                        W = 1.0f
                    });
                    stream.Write(new Vector2
                    {
                        X = triangle.InitVertex3.X,
                        Y = triangle.InitVertex3.Y
                    });
                }
            }
            // The buffer must be unmapped before Draw; each triangle supplies three vertices.
            _context.UnmapSubresource(_vertices, 0);
            _context.Draw(triangles.Length * 3, 0);
            // Finish the triangles
        }

        #endregion

        #region Launch Animation

        /// <summary>
        /// Animate the render on completing transition
        /// </summary>
        /// <param name="animationTotalMiliseconds">Miliseconds</param>
        public void Animate(
            int animationTotalMiliseconds)
        {
            // At either end the play restarts from 0; in between, the current position is kept so
            // a call can pause or resume.
            if (_animate == 1 || _animate == 0)
            {
                _animate = 0;
                _startMiliseconds = _renderTimer.ElapsedMilliseconds;
            }
            _animationTotalMiliseconds = animationTotalMiliseconds;
            // Toggles playback. A second call at position 0.4 pauses, and a third resumes from
            // 0.4.
            _isPlaying = !_isPlaying;
            var elapsed = _renderTimer.ElapsedMilliseconds;
            // Rebases the start so the clock reproduces the current position. With a 2000 ms
            // duration, position 0.4 and elapsed 10000 ms, the start is 9200, and at 10600 ms
            // Render computes (10600 - 9200) / 2000 = 0.7.
            _startMiliseconds = elapsed - (long)(_animate * _animationTotalMiliseconds);
            // Draws at once instead of waiting for the next frame, but only while the stopwatch
            // runs.
            OnRendering(null, null);
        }

        /// <summary>
        /// Animate all process in all results
        /// </summary>
        /// <param name="animatePosition">Current position</param>
        /// <param name="animate">Do we need to launch?</param>
        public void Animate(double animatePosition, bool animate = false)
        {
            // The position must lie in 0..1, since Render derives texture and morpher indices from
            // it; playing from here relies on a duration set earlier by Animate(int).
            _isPlaying = animate;
            _animate = animatePosition;
            var elapsed = _renderTimer.ElapsedMilliseconds;
            // Rebases the clock in the same way as the other overload, so playback continues
            // smoothly from the given position.
            _startMiliseconds = elapsed - (long)(_animate * _animationTotalMiliseconds);
            // Forces a redraw even when not playing, so a jump shows immediately.
            _changed = true;
            OnRendering(null, null);
        }
        #endregion

        #endregion

        /// <summary>
        /// Event sending out of size operations
        /// </summary>
        /// <param name="sizeInfo">Size data</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Rebuilds the render target on every layout size change; the depth buffer keeps its
            // picture-derived size.
            base.OnRenderSizeChanged(sizeInfo);
            // Set the render target
            SetRenderTarget();
        }

        #region Morph Animation

        /// <summary>
        /// Get textures
        /// </summary>
        private void GetSamplerTexture()
        {
            // Nuke the depth buffer.
            if (_depthBuffer != null)
            {
                // On a repeated call, the previous depth resources are released before new ones
                // are made.
                _depthBuffer.Dispose();
                _depthStencilViewRef.Dispose();
            }
            // A 32-bit float depth format with 8 stencil bits, sized from the picture rather than
            // from the control.
            _depthBuffer = new Texture2D(_device, new Texture2DDescription()
                {
                    Format = Format.D32_Float_S8X24_UInt,
                    ArraySize = 1,
                    MipLevels = 1,
                    Width = _pixelWidth,
                    Height = _pixelHeight,
                    SampleDescription = new SampleDescription(1, 0),
                    Usage = ResourceUsage.Default,
                    BindFlags = BindFlags.DepthStencil,
                    CpuAccessFlags = CpuAccessFlags.None,
                    OptionFlags = ResourceOptionFlags.None,
                });

            _depthStencilViewRef = new DepthStencilView(_device, _depthBuffer);
            // Morphers without image bytes are skipped, so texture k is the k-th morpher that has
            // an image, not morpher k.
            foreach (var animator in _morphers)
            {
                if (animator.Image == null)
                    continue;
                // Decodes the image file bytes into a texture; the texture is reached later only
                // through the view's Resource, which Dispose releases.
                var tex = TextureLoader.FromMemory(_device, animator.Image);
                //Create a view of it so the shaders can use it.
                var srv = new ShaderResourceView(_device, tex);
                tex.Dispose();
                // Clamp addressing makes coordinates outside 0..1 take the edge pixels.
                var samplerState = new SamplerState(_device, new SamplerStateDescription()
                {
                    Filter = Filter.ComparisonAnisotropic,
                    AddressU = TextureAddressMode.Clamp,
                    AddressV = TextureAddressMode.Clamp,
                    AddressW = TextureAddressMode.Clamp,
                    BorderColor = Color.Transparent,
                    ComparisonFunction = Comparison.Never,
                    MaximumAnisotropy = 1,
                    MipLodBias = 0,
                    MinimumLod = 0,
                    MaximumLod = 16
                });
                _textures.Add(new KeyValuePair<ShaderResourceView, SamplerState>(srv, samplerState));
            }
        }

        /// <summary>
        /// Rendering follows the availability of the image source's front buffer: it runs while the
        /// buffer is available and stops otherwise.
        /// </summary>
        private void OnIsFrontBufferAvailableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Pause rendering when the associated image source is no longer available.
            if (_morphingDX11ImageSource != null && _morphingDX11ImageSource.IsFrontBufferAvailable)
            {
                StartRendering();
            }
            else
            {
                StopRendering();
            }
        }
        #endregion

        #region IsDesignMode

        public static bool IsInDesignMode
        {
            get
            {
                var prop = DesignerProperties.IsInDesignModeProperty;
                // The metadata default of this property is true only when hosted in a designer, so
                // this works without a live element.
                var isDesignMode = (bool)DependencyPropertyDescriptor.FromProperty(prop, typeof(FrameworkElement)).Metadata.DefaultValue;
                return isDesignMode;
            }
        }

        #endregion

        #region IDispose implementation

        /// <summary>
        /// Resources are released only when no Window remains among the logical parents; an element
        /// unloaded while still inside a window keeps them.
        /// </summary>
        private void MorphingDX11Image_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!IsLinkedToWindow())
            {
                Dispose();
            }
        }

        /// <summary>
        /// Walks the logical Parent chain upward, stopping at the first Window.
        /// </summary>
        private bool IsLinkedToWindow()
        {
            FrameworkElement fe = this;
            while (fe != null)
            {
                if (fe is Window)
                {
                    break;
                }
                fe = (FrameworkElement)fe.Parent;
            }
            // True when a Window ancestor was found; false when the chain ended at null.
            return fe != null;
        }

        /// <summary>
        /// Dispose data
        /// </summary>
        public void Dispose()
        {
            // Frames stop first, so OnRendering never touches resources released below.
            StopRendering();
            Loaded -= Image_Loaded;
            Unloaded -= MorphingDX11Image_Unloaded;
            SizeChanged -= MorphingDX11Image_SizeChanged;
            if (_textures != null)
            foreach (var pair in _textures)
            {
                // Each entry's texture is reached only through the view's Resource, so it is
                // released here along with the view and sampler.
                pair.Key.Resource.Dispose();
                pair.Key.Dispose();
                pair.Value.Dispose();
            }
            // Instance fields only, so the static device, context, factory and bytecode survive
            // for other instances.
            var fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic |
                BindingFlags.Instance);
            foreach (var info in fields)
            {
                if (info.IsStatic)
                    continue;

                // Disposes any field whose declared type implements IDisposable. _textures is a
                // List, which was emptied of resources above.
                if (info.FieldType.GetInterfaces().Contains(typeof(IDisposable)))
                {
                    var disposable = info.GetValue(this) as IDisposable;

                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                // Every other reference-type field is then set to null, including _morphers and
                // _renderTimer, so the instance cannot render again; the five names listed keep
                // their values.
                if (info.FieldType.IsClass)
                {
                    if (info.Name != "_templatedParent" && info.Name != "MeasureRequest" && info.Name != "ArrangeRequest" && info.Name != "sizeChangedInfo" && info.Name != "_contextStorage")
                        info.SetValue(this, null);
                }
            }
            // Public and non-public instance properties are handled the same way, except that
            // Source keeps its value.
            var properties = GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic |
                BindingFlags.Instance);
            foreach (var info in properties)
            {
                if (info.PropertyType.GetInterfaces().Contains(typeof(IDisposable)))
                {
                    var disposable = info.GetValue(this, null) as IDisposable;

                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                if (info.CanWrite && info.PropertyType.IsClass)
                {
                    if (info.Name != "Source")
                        info.SetValue(this, null, null);
                }
            }
        }
        #endregion
        #region Dll Extensions
        [DllImportAttribute("user32.dll", EntryPoint = "GetDesktopWindow")]
        private static extern IntPtr GetDesktopWindow();

        #endregion
    }
}
