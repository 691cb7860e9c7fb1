// Stand-in for the Live2D framework (namespace live2d.framework): the base model, its motion managers and the platform manager that reads StreamingAssets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using live2d;

namespace live2d.framework
{
    public class PlatformManager
    {
        static string FullPath(string path)
        {
            return Path.Combine(AppContext.BaseDirectory, "StreamingAssets", path);
        }

        public byte[] loadBytes(string path)
        {
            return File.ReadAllBytes(FullPath(path));
        }

        public string loadString(string path)
        {
            return Encoding.UTF8.GetString(loadBytes(path));
        }
    }

    public static class Live2DFramework
    {
        static readonly PlatformManager platformManager = new PlatformManager();

        public static PlatformManager getPlatformManager()
        {
            return platformManager;
        }
    }

    /// <summary>
    /// Maps the canvas to a logical space 2 wide, centred, y up: x = (cx - w/2) * 2/w, y = (h/2 - cy) * 2/w.
    /// </summary>
    public class L2DModelMatrix
    {
        readonly float width;
        readonly float height;
        readonly float scale;

        public L2DModelMatrix(float width, float height)
        {
            this.width = width;
            this.height = height;
            scale = 2f / width;
        }

        public float invertTransformX(float x)
        {
            return x / scale + width / 2f;
        }

        public float invertTransformY(float y)
        {
            return height / 2f - y / scale;
        }

        /// <summary>Column-major, as Unity's Matrix4x4.</summary>
        public float[] getArray()
        {
            return new float[] {
                scale, 0f, 0f, 0f,
                0f, -scale, 0f, 0f,
                0f, 0f, 1f, 0f,
                -width / 2f * scale, height / 2f * scale, 0f, 1f
            };
        }
    }

    /// <summary>Plays one motion at a time and keeps the priorities of the playing and the reserved one.</summary>
    public class L2DMotionManager
    {
        AMotion current;
        long startTimeMSec;
        int currentPriority;
        int reservePriority;
        bool debugMode;

        public void setMotionDebugMode(bool flag)
        {
            debugMode = flag;
        }

        bool Ended()
        {
            return current.durationMSec >= 0 && UtSystem.getUserTimeMSec() - startTimeMSec >= current.durationMSec;
        }

        public bool isFinished()
        {
            return current == null || Ended();
        }

        /// <summary>False when the priority is not above both the playing and the reserved one.</summary>
        public bool reserveMotion(int priority)
        {
            if (priority <= reservePriority || priority <= currentPriority) {
                return false;
            }
            reservePriority = priority;
            return true;
        }

        public void setReservePriority(int priority)
        {
            reservePriority = priority;
        }

        /// <summary>
        /// This stub keeps only one motion and ignores autoDelete, while the Live2D framework's
        /// manager queues motions and fades between them.
        /// </summary>
        public void startMotion(AMotion motion, bool autoDelete)
        {
            current = motion;
            startTimeMSec = UtSystem.getUserTimeMSec();
        }

        public void startMotionPrio(AMotion motion, int priority)
        {
            if (priority == reservePriority) {
                reservePriority = 0;
            }
            currentPriority = priority;
            startMotion(motion, false);
        }

        /// <summary>True while a motion plays; a motion that has ended is let go.</summary>
        public bool updateParam(Live2DModelUnity model)
        {
            if (current == null) {
                return false;
            }
            if (Ended()) {
                current = null;
                currentPriority = 0;
                return false;
            }
            return true;
        }
    }

    /// <summary>Closes both eyes for 0.1 s every 3 s.</summary>
    public class L2DEyeBlink
    {
        public void updateParam(Live2DModelUnity model)
        {
            // A fixed 3 s cycle here; the framework's L2DEyeBlink waits a random interval between
            // blinks.
            float open = UtSystem.getUserTimeMSec() % 3000 < 100 ? 0f : 1f;
            model.setParamFloat("PARAM_EYE_L_OPEN", open);
            model.setParamFloat("PARAM_EYE_R_OPEN", open);
        }
    }

    // The placeholder physics and pose files hold no rules, so they change nothing.
    public class L2DPhysics
    {
        public void updateParam(Live2DModelUnity model)
        {
        }
    }

    public class L2DPose
    {
        public void updateParam(Live2DModelUnity model)
        {
        }
    }

    public class L2DBaseModel
    {
        protected Live2DModelUnity live2DModel;
        protected L2DModelMatrix modelMatrix;
        protected L2DMotionManager mainMotionManager = new L2DMotionManager();
        protected L2DMotionManager expressionManager = new L2DMotionManager();
        protected L2DEyeBlink eyeBlink;
        protected L2DPhysics physics;
        protected L2DPose pose;
        protected Dictionary<string, AMotion> motions = new Dictionary<string, AMotion>();
        protected Dictionary<string, AMotion> expressions = new Dictionary<string, AMotion>();
        protected float dragX;
        protected float dragY;
        protected float accelX;
        protected bool lipSync;
        protected float lipSyncValue;
        protected long startTimeMSec = UtSystem.getUserTimeMSec();
        protected bool updating;
        protected bool initialized;

        public bool isInitialized()
        {
            return initialized;
        }

        public bool isUpdating()
        {
            return updating;
        }

        public void setDrag(float x, float y)
        {
            dragX = x;
            dragY = y;
        }

        /// <summary>Only the sideways tilt moves the model.</summary>
        public void setAccel(float x, float y, float z)
        {
            // The y and z values are dropped here; the framework's base model stores all three.
            accelX = x;
        }

        protected void loadModelData(string path)
        {
            live2DModel = new Live2DModelUnity(Live2DFramework.getPlatformManager().loadString(path));
            modelMatrix = new L2DModelMatrix(live2DModel.getCanvasWidth(), live2DModel.getCanvasHeight());
        }

        // Textures are not drawn.
        protected void loadTexture(int no, string path)
        {
        }

        protected void loadExpression(string name, string path)
        {
            // The bytes are read and dropped: a missing file still throws, but unlike the
            // framework, which builds an expression from this JSON, no parameter comes from it.
            Live2DFramework.getPlatformManager().loadBytes(path);
            expressions[name] = new AMotion(-1);
        }

        protected void loadPhysics(string path)
        {
            Live2DFramework.getPlatformManager().loadBytes(path);
            physics = new L2DPhysics();
        }

        protected void loadPose(string path)
        {
            Live2DFramework.getPlatformManager().loadBytes(path);
            pose = new L2DPose();
        }

        /// <summary>Null when the file cannot be read.</summary>
        protected AMotion loadMotion(string name, string path)
        {
            try {
                // The motion data is read but not parsed, unlike the framework, which builds the
                // motion from these bytes; an IOException gives null.
                Live2DFramework.getPlatformManager().loadBytes(path);
            } catch (IOException) {
                return null;
            }
            AMotion motion = new AMotion(0);
            motions[name] = motion;
            return motion;
        }

        /// <summary>The drawable's rectangle in canvas coordinates.</summary>
        public bool getSimpleRect(string drawID, out float minX, out float minY, out float maxX, out float maxY)
        {
            float[] r;
            if (live2DModel == null || !live2DModel.drawables.TryGetValue(drawID, out r)) {
                minX = minY = maxX = maxY = 0f;
                return false;
            }
            minX = r[0];
            minY = r[1];
            maxX = r[2];
            maxY = r[3];
            return true;
        }

        /// <summary>Whether the point, in logical coordinates, lies in the drawable's rectangle.</summary>
        public bool hitTestSimple(string drawID, float testX, float testY)
        {
            float minX, minY, maxX, maxY;
            if (!getSimpleRect(drawID, out minX, out minY, out maxX, out maxY)) {
                return false;
            }
            float x = modelMatrix.invertTransformX(testX);
            float y = modelMatrix.invertTransformY(testY);
            return minX <= x && x <= maxX && minY <= y && y <= maxY;
        }
    }
}
