// Stand-in for the Live2D runtime (namespace live2d): model parameters, drawables' rectangles and motions kept as data; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace live2d
{
    public static class UtSystem
    {
        /// <summary>The player loop's clock, in milliseconds.</summary>
        public static long getUserTimeMSec()
        {
            return (long)(UnityEngine.Time.time * 1000f);
        }
    }

    /// <summary>A motion or an expression; the placeholder files hold no keys, so a motion ends at once and an expression holds.</summary>
    public class AMotion
    {
        internal readonly long durationMSec;
        int fadeIn;
        int fadeOut;

        internal AMotion(long durationMSec)
        {
            this.durationMSec = durationMSec;
        }

        public void setFadeIn(int msec)
        {
            fadeIn = msec;
        }

        public void setFadeOut(int msec)
        {
            fadeOut = msec;
        }
    }

    /// <summary>
    /// The model read from a placeholder text file: the canvas width and height, then a drawable a line,
    /// "id minX minY maxX maxY" in canvas coordinates.
    /// </summary>
    public class Live2DModelUnity
    {
        readonly float canvasWidth;
        readonly float canvasHeight;
        internal readonly Dictionary<string, float[]> drawables = new Dictionary<string, float[]>();
        Dictionary<string, float> parameters = new Dictionary<string, float>();
        Dictionary<string, float> saved = new Dictionary<string, float>();
        readonly Dictionary<string, float> partsOpacity = new Dictionary<string, float>();
        UnityEngine.Matrix4x4 matrix;

        internal Live2DModelUnity(string text)
        {
            string[] lines = text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[] size = lines[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            canvasWidth = Parse(size[0]);
            canvasHeight = Parse(size[1]);
            for (int i = 1; i < lines.Length; i++) {
                string[] f = lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 5) {
                    drawables[f[0]] = new[] { Parse(f[1]), Parse(f[2]), Parse(f[3]), Parse(f[4]) };
                }
            }
        }

        static float Parse(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        public float getCanvasWidth()
        {
            return canvasWidth;
        }

        public float getCanvasHeight()
        {
            return canvasHeight;
        }

        float Get(string id)
        {
            float value;
            return parameters.TryGetValue(id, out value) ? value : 0f;
        }

        public void setParamFloat(string id, float value)
        {
            setParamFloat(id, value, 1f);
        }

        /// <summary>Blends the value in by the weight.</summary>
        public void setParamFloat(string id, float value, float weight)
        {
            parameters[id] = Get(id) * (1f - weight) + value * weight;
        }

        public void addToParamFloat(string id, float value, float weight)
        {
            parameters[id] = Get(id) + value * weight;
        }

        public void setPartsOpacity(string id, float opacity)
        {
            partsOpacity[id] = opacity;
        }

        /// <summary>Takes back the values of the last saveParam.</summary>
        public void loadParam()
        {
            parameters = new Dictionary<string, float>(saved);
        }

        public void saveParam()
        {
            saved = new Dictionary<string, float>(parameters);
        }

        public void setMatrix(UnityEngine.Matrix4x4 matrix)
        {
            this.matrix = matrix;
        }

        // The mesh is not drawn.
        public void update()
        {
        }

        public void draw()
        {
        }
    }
}
